/*
 * Sends request/response messages and receives characteristic notifications over a TCP connection,
 * with one background thread doing every socket read and write. Callers build a framed request
 * tagged with a message id from 1 to 255, put it on a queue, and poll a shared dictionary until
 * the worker stores a response with that id or 8 seconds pass. Each worker pass reads what is
 * available, splits it into frames of a 6-byte header plus body, raises an event for notifications
 * and files other replies by id, then writes at most one queued request. The worker also sends an
 * echo after a second without incoming data and disconnects if that echo goes unanswered for 8
 * seconds. ConnectAsync must succeed before any request method, which otherwise throw
 * InvalidOperationException.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils.Clocks;
using Sydenor.Backend.Device.WahooFtnp.Tcp.Model;
using Sydenor.Backend.Network.Tcp;
using Sydenor.Backend.Network.Tcp.Model;

namespace Sydenor.Backend.Device.WahooFtnp.Tcp
{
    public class WftnpClient : IWftnpClient, IDisposable
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Guards the debug log calls so their arguments, such as response objects, are only built
        /// when debug logging is on.
        /// </summary>
        public static bool Debug => Log.IsDebugEnabled;

        /// <summary>
        /// Used twice: as the longest wait for a request's response and as the longest wait for an
        /// echo reply before the worker disconnects.
        /// </summary>
        private static readonly TimeSpan ResponseTimeout = TimeSpan.FromSeconds(8);
        /// <summary>
        /// Both the poll period of a waiting caller and the sleep between worker passes, so a
        /// response is seen by its caller at best within a few tens of milliseconds.
        /// </summary>
        private static readonly TimeSpan WaitInterval = TimeSpan.FromMilliseconds(20);
        private static readonly TimeSpan ThreadJoinTimeout = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Time without any incoming data after which the worker sends an echo to probe the link.
        /// </summary>
        private static readonly TimeSpan ConnectionCheckInterval = TimeSpan.FromMilliseconds(1000);
        /// <summary>
        /// Message ids wrap after this value back to 1, so at most 255 ids are in use before one
        /// repeats.
        /// </summary>
        private const int SequenceNumberMax = 255;
        /// <summary>
        /// Every frame starts with a header of this many bytes; the body length read from the
        /// header comes after it.
        /// </summary>
        private const int ResponseHeaderLength = 6;
        private readonly ITcpClient client;
        /// <summary>
        /// Filled by the worker with parsed responses keyed by header id and emptied by the waiting
        /// caller that owns that id.
        /// </summary>
        private readonly ConcurrentDictionary<byte, WftnpResponse> responses;
        /// <summary>
        /// Filled by request methods on any thread and drained one item per pass by the worker,
        /// which is the only writer to the socket for requests.
        /// </summary>
        private readonly ConcurrentQueue<WftnpClientRequestMessageContainer> requestsQueue;
        /// <summary>
        /// Pool of cleared containers returned by the worker after a write, reused by
        /// CreateContainer to avoid allocating one per request.
        /// </summary>
        private readonly ConcurrentQueue<WftnpClientRequestMessageContainer> emptyContainers;
        private readonly IClock clock;
        /// <summary>
        /// One read lands here at a time; only the worker thread touches it, so it needs no
        /// locking.
        /// </summary>
        private readonly byte[] responseBuffer = new byte[4096];
        /// <summary>
        /// Updated only through Interlocked calls in CreateRequestMessage, and set to 0 on each
        /// successful connect.
        /// </summary>
        private int sequenceNumber;
        /// <summary>
        /// Loop flag for the worker; volatile so the worker sees a stop requested from another
        /// thread.
        /// </summary>
        private volatile bool runWorker;
        private Thread workerThread;
        private volatile bool disposed;
        /// <summary>
        /// Clock time of the last read, set on connect and on every read; the idle check compares
        /// against it.
        /// </summary>
        private TimeSpan lastReadActivityClock;
        /// <summary>
        /// Clock time the pending echo was sent; TimeSpan.Zero means no echo is outstanding, and
        /// any incoming data sets it back to Zero.
        /// </summary>
        private TimeSpan echoMessageTimestamp;

        public WftnpClient(ITcpClient client, IClock clock)
        {
            this.client = client ?? throw new ArgumentNullException(nameof(client));
            this.clock = clock ?? throw new ArgumentNullException(nameof(clock));
            responses = new ConcurrentDictionary<byte, WftnpResponse>();
            requestsQueue = new ConcurrentQueue<WftnpClientRequestMessageContainer>();
            emptyContainers = new ConcurrentQueue<WftnpClientRequestMessageContainer>();
            // The subscription is removed in Dispose, so status changes stop being forwarded after
            // disposal.
            client.StatusChanged += ClientOnStatusChanged;
        }

        /// <summary>
        /// Forwards the TCP client's status events to this class's StatusChanged subscribers with
        /// this instance as sender; derived classes can override it to react to status changes.
        /// </summary>
        protected virtual void ClientOnStatusChanged(object sender, TcpClientStatusEventArgs e)
        {
            Log.Info("WftnpClient change status: {Status}", e.StatusChange.Status);
            StatusChanged?.Invoke(this, e);
        }

        public event EventHandler<WftnpCharacteristicNotificationEventArgs> CharacteristicNotificationReceived;

        // Proxy methods
        public event EventHandler<TcpClientStatusEventArgs> StatusChanged;

        /// <summary>
        /// Does nothing after disposal or when the client has no endpoint; otherwise tears the
        /// connection down and reconnects to the endpoint the client reports.
        /// </summary>
        protected async Task ReconnectAsync(CancellationToken ct = default)
        {
            if(disposed)
            {
                return;
            }

            if (client?.Endpoint == null)
            {
                return;
            }

            Disconnect();
            await ConnectAsync(client.Endpoint.Address.ToString(), client.Endpoint.Port, ct);
        }

        /// <summary>
        /// Argument checks run before the disposed check, so bad arguments throw argument
        /// exceptions even on a disposed instance.
        /// </summary>
        public async Task ConnectAsync(string ip, int port, CancellationToken ct = default)
        {
            if(string.IsNullOrWhiteSpace(ip))
            {
                throw new ArgumentException("IP address cannot be null or empty", nameof(ip));
            }

            if(port <= 0 || port > 65535)
            {
                throw new ArgumentOutOfRangeException(nameof(port), "Port must be between 1 and 65535");
            }

            ThrowIfDisposed();

            // A second connect to the same endpoint is a no-op; a connect to another endpoint
            // while connected throws, so callers must Disconnect first. These throws happen
            // outside the try and are not wrapped.
            if(client.IsConnected)
            {
                IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(ip), port);
                if(client.Endpoint != null && client.Endpoint.Equals(endPoint))
                {
                    Log.Debug("Client is already connected to [{Ip}:{Port}]", ip, port);
                    return;
                }
                
                throw new InvalidOperationException($"Client is already connected to different endpoint [{client.Endpoint}]");
            }

            try
            {
                Log.Info("Try to connect to [{Ip}:{Port}]", ip, port);

                await client.ConnectAsync(ip, port, ct);

                Log.Info("TcpClient connected to [{Ip}:{Port}]", ip, port);

                // Reset before the worker starts so the idle check measures from the connect time
                // and does not send an echo on the first pass.
                lastReadActivityClock = clock.Now;
                // Stops any worker left from an earlier connection so only one thread ever reads
                // and writes the socket.
                ClearWorkerThread();
                runWorker = true;
                // Ids restart here, so the first request after a connect gets id 1.
                sequenceNumber = 0;
                workerThread = new Thread(ClientWorker) { IsBackground = true, Name = "WftnpClientWorkerThread" };
                workerThread.Start();
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Failed to connect to [{Ip}:{Port}]", ip, port);
                throw new WftnpConnectionException(ip, port, $"Connection to: {ip}:{port} was failed", ex);
            }
        }

        public async Task<Guid[]> GetServicesAsync(CancellationToken ct = default)
        {
            ThrowIfDisposed();
            CheckConnection();

            Log.Debug("Try to get all services");

            // A service discovery request has an empty body; the response data holds the list of
            // service GUIDs.
            var request = CreateRequestMessage(WftnpMessageTypes.DiscoverServices, Array.Empty<byte>(),
                out var messageId);
            var response = await SendRequestAndWaitResponse(request, messageId, ct).ConfigureAwait(false);

            Log.Debug("All services were received [Response: {@Response}]", response);

            WftnpParser.CheckResponse(response);

            return WftnpParser.ParseServicesGuidList(response.Data).ToArray();
        }

        /// <summary>
        /// Returns a framed request and its id. If the counter equals 255 it is first set to 0,
        /// then incremented, so ids run 1, 2, …, 255 and then 1 again; for example counter 255
        /// becomes 0, then 1, and messageId is 1.
        /// </summary>
        private byte[] CreateRequestMessage(WftnpMessageTypes messageType, byte[] body, out byte messageId)
        {
            System.Threading.Interlocked.CompareExchange(ref sequenceNumber, 0, SequenceNumberMax);
            messageId = (byte)System.Threading.Interlocked.Increment(ref sequenceNumber);

            return WftnpParser.CreateRequestMessage(messageType, body, messageId);
        }

        public async Task<ServiceCharacteristicsResponse> GetServiceCharacteristicsAsync(Guid serviceId,
            CancellationToken ct = default)
        {
            ThrowIfDisposed();
            CheckConnection();

            if (Debug)
            {
                Log.Debug("Try to get all characteristics for service [ServiceId: {ServiceId}]", serviceId);
            }

            // The service GUID is converted to the UUID byte form used on the wire and sent as the
            // whole request body.
            var serviceUuid = WftnpParser.ConvertGuidToUuid(serviceId);
            var request = CreateRequestMessage(WftnpMessageTypes.DiscoverCharacteristics, serviceUuid,
                out var messageId);
            var response = await SendRequestAndWaitResponse(request, messageId, ct).ConfigureAwait(false);

            if (Debug)
            {
                Log.Debug("All characteristics for service was received [ServiceId: {ServiceId}, Resposne: {@Response}]",
                    serviceId, response);
            }

            WftnpParser.CheckResponse(response);

            return WftnpParser.ParseCharacteristicsGuidList(response.Data);
        }

        public async Task<WftnpReadCharacteristicResponse> ReadCharacteristicAsync(Guid characteristicId, CancellationToken ct = default)
        {
            ThrowIfDisposed();
            CheckConnection();

            if (Debug)
            {
                Log.Debug("Try to read characteristic [CharacteristicId: {CharacteristicId}]", characteristicId);
            }

            // The body is just the characteristic UUID bytes; the parsed value comes from the
            // response data.
            var characteristicUuid = WftnpParser.ConvertGuidToUuid(characteristicId);
            var request = CreateRequestMessage(WftnpMessageTypes.ReadCharacteristic, characteristicUuid, out var messageId);
            var response = await SendRequestAndWaitResponse(request, messageId, ct).ConfigureAwait(false);

            if (Debug)
            {
                Log.Debug("Characteristic was read [CharacteristicId: {CharacteristicId}, Resposne: {@Response}]",
                    characteristicId, response);
            }

            WftnpParser.CheckResponse(response);

            return WftnpParser.ParseReadCharacteristicResponse(response.Data);
        }

        public async Task WriteCharacteristicAsync(Guid characteristicId, byte[] data, CancellationToken ct = default)
        {
            ThrowIfDisposed();
            CheckConnection();

            if(Debug)
            {
                Log.Debug("Try to write characteristic [CharacteristicId: {CharacteristicId}, Data: {@Data}]",
                    characteristicId, data);
            }

            var characteristicUuid = WftnpParser.ConvertGuidToUuid(characteristicId);
            // The body is the characteristic UUID followed directly by the data bytes; for example
            // a 16-byte UUID and 3 data bytes give a 19-byte body.
            var body = WftnpParser.ConcatArrays(characteristicUuid, data);
            var request = CreateRequestMessage(WftnpMessageTypes.WriteCharacteristic, body, out var messageId);
            var response = await SendRequestAndWaitResponse(request, messageId, ct).ConfigureAwait(false);

            if (Debug)
            {
                Log.Debug("Characteristic was written [CharacteristicId: {CharacteristicId}, Resposne: {@Response}]",
                    characteristicId, response);
            }

            WftnpParser.CheckResponse(response);
        }

        public async Task EnableNotificationsAsync(Guid characteristicId, bool enable, CancellationToken ct = default)
        {
            ThrowIfDisposed();
            CheckConnection();

            if (Debug)
            {
                Log.Debug("Try to enable notification [CharacteristicId: {CharacteristicId}]", characteristicId);
            }

            var characteristicUuid = WftnpParser.ConvertGuidToUuid(characteristicId);
            // Two bytes follow the UUID: both 1 to enable, both 0 to disable.
            var canNotify = WftnpParser.ConcatArrays(characteristicUuid, enable ? new byte[] { 1, 1 } : new byte[2]);
            var request = CreateRequestMessage(WftnpMessageTypes.EnableCharacteristicNotifications, canNotify, out var messageId);
            var response = await SendRequestAndWaitResponse(request, messageId, ct).ConfigureAwait(false);

            if (Debug)
            {
                Log.Debug("Notification was enabled [CharacteristicId: {CharacteristicId}, Resposne: {@Response}]",
                    characteristicId, response);
            }

            WftnpParser.CheckResponse(response);
        }

        /// <summary>
        /// Does nothing after disposal. Stops the worker, drops all pending responses, queued
        /// requests and pooled containers; callers still waiting on a dropped request end with a
        /// TimeoutException. Errors are logged, not thrown.
        /// </summary>
        public void Disconnect()
        {
            if(disposed)
            {
                return;
            }

            try
            {
                // Cleared first so a later connection does not start with a stale outstanding
                // echo.
                echoMessageTimestamp = TimeSpan.Zero;
                client.Disconnect();
                // Waits up to one second for the worker to exit before the shared collections are
                // cleared.
                ClearWorkerThread();
                responses?.Clear();

                while (requestsQueue?.TryDequeue(out var container) ?? false)
                {
                    container?.Clear();
                }

                while (emptyContainers?.TryDequeue(out var container) ?? false)
                {
                    container?.Clear();
                }
            }
            catch(Exception ex)
            {
                Log.Error(ex, "Failed to disconnect");
            }
        }

        /// <summary>
        /// Pass-through to the TCP client; nothing in this class changes state.
        /// </summary>
        public void SetUnavailableStatus()
        {
            client.SetUnavailableStatus();
        }

        /// <summary>
        /// Only changes the client's endpoint; it has no effect on a live connection until
        /// ReconnectAsync or a new connect.
        /// </summary>
        public void SetNewEndpoint(string ip, int port)
        {
            client.SetNewEndpoint(ip, port);
        }

        /// <summary>
        /// Asks the worker to stop, waits at most ThreadJoinTimeout, then drops the reference
        /// whether or not the thread has ended.
        /// </summary>
        private void ClearWorkerThread()
        {
            runWorker = false;
            if (workerThread != null)
            {
                if (workerThread.IsAlive)
                {
                    workerThread.Join(ThreadJoinTimeout);
                }

                workerThread = null;
            }
        }

        /// <summary>
        /// Takes a pooled container when one is available, otherwise allocates one; either way it
        /// is initialized with the new request before use.
        /// </summary>
        private WftnpClientRequestMessageContainer CreateContainer(byte[] data, byte messageId,
            CancellationToken ct)
        {
            if(!emptyContainers.TryDequeue(out var container))
            {
                container = new WftnpClientRequestMessageContainer();
            }
            
            container.Init(messageId, data, ct);
            return container;
        }

        /// <summary>
        /// Hands the request to the worker and polls for the response with the same id. It fails
        /// with ArgumentException for empty data or id 0, since the worker never files a response
        /// with id 0.
        /// </summary>
        private async Task<WftnpResponse> SendRequestAndWaitResponse(byte[] requestData, byte messageId,
            CancellationToken ct)
        {
            ThrowIfDisposed();
            CheckConnection();

            if (requestData == null || requestData.Length == 0)
            {
                throw new ArgumentException("Request data is empty");
            }

            if (messageId == 0)
            {
                throw new ArgumentException("Message id is invalid");
            }

            ct.ThrowIfCancellationRequested();

            if(Debug)
            {
                Log.Debug("Try to sent request [MessageId: {MessageId}]", messageId);
            }

            var container = CreateContainer(requestData, messageId, ct);

            try
            {
                // Ids repeat after 255, so a late response left over from an earlier request with
                // this id is removed before the new request goes out.
                responses.TryRemove(messageId, out _);
                requestsQueue.Enqueue(container);

                if (Debug)
                {
                    Log.Debug("Request was sent [MessageId: {MessageId}]", messageId);
                }

                WftnpResponse response = null;
                // Linked to the caller's token, so either the caller's cancellation or the
                // 8-second limit ends the wait.
                using (var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(ct))
                {
                    timeoutCts.CancelAfter(ResponseTimeout);

                    while (!timeoutCts.IsCancellationRequested)
                    {
                        if (responses.TryRemove(messageId, out response))
                        {
                            break;
                        }

                        // When the token fires during the delay this throws
                        // OperationCanceledException, which the catch below turns into a
                        // TimeoutException.
                        await Task.Delay(WaitInterval, timeoutCts.Token).ConfigureAwait(false);
                    }

                    // Reached when cancellation is seen by the loop check rather than during the
                    // delay; the TimeoutException is rethrown unchanged by the TimeoutException
                    // catch.
                    if (response == null)
                    {
                        throw new TimeoutException("Response timeout");
                    }

                    if (Debug)
                    {
                        Log.Debug("Response was received [RequestMessageId: {MessageId}]", messageId);
                    }

                    return response;
                }
            }
            catch (OperationCanceledException ex)
            {
                if (Debug)
                {
                    Log.Debug("Request was canceled [MessageId: {MessageId}]", messageId);
                }

                throw new TimeoutException("Response timeout", ex);
            }
            catch (TimeoutException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to send request / received response");
                throw;
            }
        }

        private void CheckConnection()
        {
            if (!client.IsConnected)
            {
                throw new InvalidOperationException("Client is not connected");
            }
        }

        /// <summary>
        /// Sends an echo directly from the worker thread, bypassing the request queue, and records
        /// the send time so the worker can time out the reply. Send failures are only logged.
        /// </summary>
        private void SendEchoMessage(TimeSpan clockTime)
        {
            try
            {
                responses.TryRemove((byte)WftnpMessageTypes.Echo, out _);

                echoMessageTimestamp = clockTime;

                var echoMessage = CreateRequestMessage(WftnpMessageTypes.Echo, Array.Empty<byte>(), out _);
                client.Write(echoMessage);
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Failed to send echo message for WFTPN over TCP Socket");
            }
        }

        /// <summary>
        /// Runs until stopped or disposed. Each pass reads and dispatches incoming frames, writes
        /// at most one queued request, then runs the echo keepalive checks, and finally sleeps
        /// WaitInterval; nothing is done while the client is disconnected.
        /// </summary>
        private void ClientWorker()
        {
            while (runWorker && !disposed)
            {
                if (client.IsConnected)
                {
                    try
                    {
                        if (client.HasData)
                        {
                            // Any read, even one that returns no bytes, counts as activity and
                            // cancels the outstanding echo.
                            var length = client.Read(responseBuffer);
                            lastReadActivityClock = clock.Now;
                            echoMessageTimestamp = TimeSpan.Zero;

                            if (length > 0)
                            {
                                var offset = 0;
                                // Walks the buffer one frame at a time: header, then BodyLength
                                // body bytes. For example, 20 bytes holding a frame with a 4-byte
                                // body and a frame with an 8-byte body give offset 10 after the
                                // first, then 10 + 8 + 6 = 24 > 20 stops the loop.
                                while (length - offset >= ResponseHeaderLength)
                                {
                                    var response = WftnpParser.ParseResponse(responseBuffer.Skip(offset).ToArray());
                                    // A frame whose body runs past the bytes read is reported and
                                    // parsing stops; the offset starts again at 0 on the next
                                    // read, so the remaining bytes are not used.
                                    if (offset + response.Header.BodyLength + ResponseHeaderLength > length)
                                    {
                                        Log.Warn("Invalid response length detected: {Length}, offset: {Offset}, dataLength: {DataLength}", 
                                            response.Header.BodyLength, offset, length);
                                        break;
                                    }
                            
                                    offset += response.Header.BodyLength + ResponseHeaderLength;
                                    if (Debug)
                                    {
                                        Log.Debug("Response was received [MessageId: {MessageId}, Type:{Type}, Code: {Code},  Data: {@Data}]",
                                            response.Header.Id, response.Header.Identifier, response.Header.ResponseCode,
                                            response.Data);
                                    }

                                    // Notifications are not matched to a request; the event is
                                    // raised on the worker thread, so a slow handler delays
                                    // reading and writing.
                                    if (response.Header.Identifier == WftnpMessageTypes.CharacteristicNotification)
                                    {
                                        var notification = WftnpParser.ParseCharacteristicNotification(response.Data);
                                        if (notification != null)
                                        {
                                            OnCharacteristicNotificationReceived(notification);
                                        }
                                        else
                                        {
                                            Log.Warn("Characteristic notification data are invalid [Response: {@Response}]", response);
                                        }
                                    }
                                    else if (response.Header.Id != 0)
                                    {
                                        if (response.Header.Identifier == WftnpMessageTypes.Echo && response.Header.ResponseCode != WftnpMessageResponseCode.Success && response.Header.ResponseCode != WftnpMessageResponseCode.UnknownProtocolVersion)
                                        {
                                            Log.OnceOrDebug(LogLevel.Warn, Debug,
                                                $"Request {response.Header.Identifier} with id {response.Header.Id} failed with echo response code {response.Header.ResponseCode}",
                                                WftnpMessageTypes.Echo);
                                        }

                                        // A later response with the same id replaces an earlier
                                        // one that no caller has taken yet.
                                        responses.AddOrUpdate(response.Header.Id, response,
                                            (_, _) => response);
                                    }
                                    else
                                    {
                                        Log.Warn("Response was not found [MessageId: {MessageId}, Type: {Type}]",
                                            response.Header.Id, response.Header.Identifier);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Receiving data fail");
                    }

                    // Only one request is written per pass, so requests are sent in queue order at
                    // most one every WaitInterval plus the time of the pass.
                    if (requestsQueue.TryDequeue(out var container))
                    {
                        try
                        {
                            client.Write(container.RequestData);
                            if (Debug)
                            {
                                Log.Debug("Request was sent [MessageId: {MessageId}, Data: {@Data}]",
                                    container.MessageId, container.RequestData);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, "Failed to send request");
                        }
                        finally
                        {
                            container.Clear();
                            emptyContainers.Enqueue(container);
                        }
                    }

                    // Example: last read at 10.0 s and now 11.05 s gives 1.05 s idle, above the 1
                    // s interval, so an echo is sent and stamped 11.05 s; with no data until 19.06
                    // s the 8.01 s wait exceeds ResponseTimeout and the client disconnects.
                    var clockTime = clock.Now;
                    if (client.IsConnected && (echoMessageTimestamp == TimeSpan.Zero)
                                           && (clockTime - lastReadActivityClock > ConnectionCheckInterval))
                    {
                        SendEchoMessage(clockTime);
                    }

                    if (client.IsConnected && (echoMessageTimestamp != TimeSpan.Zero)
                                           && (clockTime - echoMessageTimestamp > ResponseTimeout))
                    {
                        Log.Warn("Echo response timeout, disconnect the client");
                        // Disconnect also sets runWorker to false, so this loop ends after its
                        // current sleep.
                        Disconnect();
                        echoMessageTimestamp = TimeSpan.Zero;
                    }
                }

                Thread.Sleep(WaitInterval);
            }
        }

        private void ThrowIfDisposed()
        {
            if(disposed)
            {
                throw new ObjectDisposedException(nameof(WftnpClient));
            }
        }

        private void OnCharacteristicNotificationReceived(WftnpCharacteristicNotification notification)
        {
            Log.Debug("Characteristic notification received [CharacteristicId: {CharacteristicId}]", notification.CharacteristicId);
            CharacteristicNotificationReceived?.Invoke(this, new WftnpCharacteristicNotificationEventArgs(notification));
        }

        /// <summary>
        /// Disconnects before setting the disposed flag, because Disconnect returns at once once
        /// the instance is disposed. The flag is set even when the teardown fails.
        /// </summary>
        public void Dispose()
        {
            if(disposed)
            {
                return;
            }

            try
            {
                client.StatusChanged -= ClientOnStatusChanged;
                Disconnect();
            }
            catch(Exception ex)
            {
                Log.Error(ex, "Failed to dispose");
            }

            disposed = true;
        }
    }
}
