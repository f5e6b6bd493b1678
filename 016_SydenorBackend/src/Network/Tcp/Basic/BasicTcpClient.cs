/*
 * Wraps a TcpClient for one remote endpoint and tracks its connection status in a small state
 * machine guarded by statusLock. ConnectAsync and Disconnect move the status through Connecting,
 * Connected, Disconnecting and Disconnected, but only when SetAndCheckStatus allows the step, so a
 * call from an unsuitable status returns without doing anything. The read and write methods check
 * their arguments, require the Connected status and apply a timeout; an IOException disconnects
 * the client and is turned into TcpClientLostConnectionException. Each real status change raises
 * StatusChanged while the lock is held, and the endpoint kept by ConnectAsync or SetNewEndpoint is
 * what ReconnectAsync reuses.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Network.Tcp.Model;
using PeldaRia.Logging;

namespace Sydenor.Backend.Network.Tcp.Basic
{
    /// <inheritdoc cref="ITcpClient"/>
    public class BasicTcpClient : ITcpClient
    {
        /// <summary>
        /// Defaults copied into ConnectionTimeout, ReadTimeout and WriteTimeout for each new
        /// instance; the properties can be changed afterwards.
        /// </summary>
        public static readonly TimeSpan DefaultConnectionTimeout = TimeSpan.FromSeconds(3);
        public static readonly TimeSpan DefaultReadWriteTimeout = TimeSpan.FromSeconds(2);
        
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        /// <summary>
        /// Lets call sites skip building debug log arguments when debug logging is off.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled;
        
        /// <summary>
        /// TCP client for connection and read/write operations with TCP connection
        /// </summary>
        private TcpClient client;
        
        /// <summary>
        /// Lock object for safe status exchange
        /// </summary>
        private readonly object statusLock = new object();
        
        /// <summary>
        /// Current status of the connection
        /// </summary>
        private TcpClientConnectionStatusType status;
        
        /// <inheritdoc cref="ITcpClient.StatusChanged"/>
        public event EventHandler<TcpClientStatusEventArgs> StatusChanged;
        
        /// <inheritdoc cref="ITcpClient.ConnectAsync"/>
        public async Task ConnectAsync(string ip, int port, CancellationToken ct = default)
        {
            // Parsing happens before the try, so an invalid address throws FormatException without
            // touching the status or logging.
            var endPoint = new IPEndPoint(IPAddress.Parse(ip), port);
            try
            {
                // Only a client in Disconnected or Available status starts connecting; from any
                // other status, including Connected or Connecting, the call returns at once
                // without error.
                if (SetAndCheckStatus(TcpClientConnectionStatusType.Connecting))
                {
                    
                    // The socket's synchronous timeouts are taken from ReadTimeout and
                    // WriteTimeout now, so later changes reach the synchronous Read and Write only
                    // after the next connect, while the async methods read the properties on every
                    // call.
                    client = new TcpClient(endPoint.Address.AddressFamily)
                    {
                        SendTimeout = (int)WriteTimeout.TotalMilliseconds,
                        ReceiveTimeout = (int)ReadTimeout.TotalMilliseconds
                    };
                    // Endpoint is stored before the attempt, so ReconnectAsync can retry it even
                    // if this connect fails.
                    Endpoint = endPoint;
                    // WaitAsync throws TimeoutException once ConnectionTimeout passes; cancelling
                    // ct ends the same delay, so a cancellation also surfaces as TimeoutException
                    // with this message.
                    await client.ConnectAsync(endPoint.Address, endPoint.Port).WaitAsync(ConnectionTimeout, "Connection timeout", ct).ConfigureAwait(false);
                    // A Disconnect running meanwhile may have set client to null, hence the
                    // null-conditional; that case ends in the catch below like any failed connect.
                    if (client?.Connected != true)
                    {
                        throw new InvalidOperationException("Client is not connected");
                    }
                    // Set directly rather than through SetAndCheckStatus, since Connecting to
                    // Connected is not among the checked transitions.
                    SetStatus(TcpClientConnectionStatusType.Connected);
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, "Connection failed. Reason: {Message}", e.Message);
                // The client is closed and dropped whatever the failure, including a timeout while
                // its connect is still pending; the status ends as Disconnected and the original
                // exception is rethrown.
                client?.Close();
                client = null;
                SetStatus(TcpClientConnectionStatusType.Disconnected);
                throw;
            }
        }
        
        
        /// <inheritdoc cref="ITcpClient.Disconnect"/>
        public void Disconnect()
        {
            try
            {
                // Allowed only from Connected or Connecting, so a second Disconnect after the
                // first does nothing.
                if (SetAndCheckStatus(TcpClientConnectionStatusType.Disconnecting))
                {
                    client?.Close();
                    client = null;
                    SetStatus(TcpClientConnectionStatusType.Disconnected);
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Disconnect failed");
                // Even when Close throws, the client is dropped and the status forced to
                // Disconnected, so a later ConnectAsync can start again.
                client = null;
                SetStatus(TcpClientConnectionStatusType.Disconnected);
            }
        }
        
        /// <summary>
        /// Read at the start of each ConnectAsync, so a change applies to the next connect attempt.
        /// </summary>
        public TimeSpan ConnectionTimeout { get; set; } = DefaultConnectionTimeout;
        
        /// <summary>
        /// Read timeout for TCP client operations
        /// </summary>
        public TimeSpan ReadTimeout { get; set; } = DefaultReadWriteTimeout;
        
        /// <summary>
        /// Write timeout for TCP client operations
        /// </summary>
        public TimeSpan WriteTimeout { get; set; } = DefaultReadWriteTimeout;
            
        /// <inheritdoc cref="ITcpClient.ReconnectAsync"/>
        public Task ReconnectAsync(CancellationToken ct = default)
        {
            // Endpoint comes from an earlier ConnectAsync or SetNewEndpoint.
            if (Endpoint is null)
            {
                throw new InvalidOperationException("Endpoint is not set");
            }
            // Disconnect leads to Disconnected only from Connected or Connecting; from Unavailable
            // or Discovered it does nothing, and the following ConnectAsync then returns without
            // connecting.
            Disconnect();
            return ConnectAsync(Endpoint.Address.ToString(), Endpoint.Port, ct);
        }

        /// <inheritdoc cref="ITcpClient.Endpoint"/>
        public IPEndPoint Endpoint { get; private set; }
        
        /// <inheritdoc cref="ITcpClient.Status"/>
        public TcpClientConnectionStatusType Status
        {
            get
            {
                TcpClientConnectionStatusType statusToReturn;
                // Reading under the same lock the writers use gives a value consistent with the
                // latest completed change.
                lock (statusLock)
                {
                    statusToReturn = status;
                }
                return statusToReturn;
            }
        }
        
        /// <inheritdoc cref="ITcpClient.WriteAsync(byte[],System.Threading.CancellationToken)"/> 
        public Task<int> WriteAsync(byte[] data, CancellationToken ct = default) => WriteAsync(data, 0, data.Length, ct);

        /// <inheritdoc cref="ITcpClient.WriteAsync(byte[],int,int,System.Threading.CancellationToken)"/>
        public virtual async Task<int> WriteAsync(byte[] data, int offset, int count, CancellationToken ct = default)
        {
            if (data is null)
                throw new ArgumentNullException(nameof(data));

            if (offset < 0)
                throw new ArgumentOutOfRangeException(nameof(offset), "Offset cannot be negative");

            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count), "Count cannot be negative");

            // Example: a 10-byte array with offset 4 and count 7 reaches 11, past the end, and is
            // rejected before any I/O.
            if (offset + count > data.Length)
                throw new ArgumentException("Offset and count exceed the data array length");
            
            Log.Debug("Try to write {Count} bytes to stream", count);
            
            try
            {
                // This check uses only the tracked status, not the socket, so a peer that closed
                // silently is noticed only when the stream call fails.
                if (!IsConnected)
                {
                    throw new InvalidOperationException("Client is not connected");
                }
                
                var stream = client.GetStream();
                if (!stream.CanWrite)
                {
                    throw new InvalidOperationException("Stream is not writable");
                }
                // The linked source cancels on either the caller's token or WriteTimeout,
                // whichever comes first, and one timer covers both the write and the flush.
                using var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
                timeoutCts.CancelAfter(WriteTimeout);
                await stream.WriteAsync(data, offset, count, timeoutCts.Token).ConfigureAwait(false);
                await stream.FlushAsync(timeoutCts.Token).ConfigureAwait(false);
                Log.Debug("Data was written to the stream [count: {Count}]", count);
                // Returns the requested count, since the stream either writes all of it or throws.
                return count;
            }
            catch (Exception e)
            {
                // For an IOException the handler disconnects and throws its own exception, so this
                // rethrow is reached only for other exception types, which come out unchanged.
                ReadWriteExceptionHandler(e, "Write");
                throw;
            }
        }

        /// <summary>
        /// Exception handler for Read and Write operations
        /// </summary>
        /// <param name="e">Thrown exception</param>
        /// <param name="operationName">Current operations name</param>
        /// <exception cref="TcpClientLostConnectionException">Connection lost</exception>
        private void ReadWriteExceptionHandler(Exception e, string operationName)
        {
            // The status is set back through Disconnect before the wrapping exception is thrown,
            // so callers that catch it already see IsConnected as false.
            if (e is IOException ioException)
            {
                Log.Error(ioException, "{OperationName} failed, connection lost", operationName);
                Disconnect();
                throw new TcpClientLostConnectionException($"{operationName} failed, connection lost", ioException);
            }
            // Failures such as "not connected" are only logged, and the caller then rethrows the
            // original exception; any other exception type is neither logged here nor changes the
            // status.
            if (e is InvalidOperationException invalidOperationException)
            {
                Log.Error(invalidOperationException, "{OperationName} is not possible for now", operationName);
                return;
            }
        }

        /// <inheritdoc cref="ITcpClient.ReadAsync(byte[],System.Threading.CancellationToken)"/>
        public Task<int> ReadAsync(byte[] buffer, CancellationToken ct = default) => ReadAsync(buffer, 0, buffer.Length, ct);


        /// <inheritdoc cref="ITcpClient.ReadAsync(byte[],int,int,System.Threading.CancellationToken)"/>
        public virtual async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct = default)
        {
            if (buffer is null)
                throw new ArgumentNullException(nameof(buffer));

            if (offset < 0)
                throw new ArgumentOutOfRangeException(nameof(offset), "Offset cannot be negative");

            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count), "Count cannot be negative");

            if (offset + count > buffer.Length)
                throw new ArgumentException("Offset and count exceed the buffer array length");

            if (Debug)
            {
                Log.Debug("Try to read {Count} bytes from stream", count);
            }
            
            try
            {
                if (!IsConnected)
                {
                    throw new InvalidOperationException("Client is not connected");
                }
                
                var stream = client.GetStream();
                if (!stream.CanRead)
                {
                    throw new InvalidOperationException("Stream is not readable");
                }
                using var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
                // Each call gets a fresh ReadTimeout window; the read returns as soon as some
                // bytes arrive, so the result may be smaller than count.
                timeoutCts.CancelAfter(ReadTimeout);
                var result = await stream.ReadAsync(buffer, offset, count, timeoutCts.Token).ConfigureAwait(false);
                if (Debug)
                {
                    Log.Debug("Data was read from the stream [count: {Count}]", result);
                }
                // A result of 0 is passed back as is; the status is not changed here.
                return result;
            }
            catch (Exception e)
            {
                ReadWriteExceptionHandler(e, "Read");
                throw;
            }
        }

        /// <inheritdoc cref="ITcpClient.Write(byte[])"/>
        public int Write(byte[] data) => Write(data, 0, data.Length);

        /// <inheritdoc cref="ITcpClient.Write(byte[],int,int)"/>
        public virtual int Write(byte[] data, int offset, int count)
        {
            if (data is null)
                throw new ArgumentNullException(nameof(data));

            if (offset < 0)
                throw new ArgumentOutOfRangeException(nameof(offset), "Offset cannot be negative");

            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count), "Count cannot be negative");

            if (offset + count > data.Length)
                throw new ArgumentException("Offset and count exceed the data array length");

            if (Debug)
            {
                Log.Debug("Try to write {Count} bytes to stream", count);
            }
            
            try
            {
                if (!IsConnected)
                {
                    throw new InvalidOperationException("Client is not connected");
                }
                var stream = client.GetStream();
                // The synchronous path relies on the socket's SendTimeout set at connect time
                // rather than the current value of WriteTimeout.
                if (stream.CanWrite)
                {
                    stream.Write(data, offset, count);
                    stream.Flush();
                    Log.Debug("Data was written to the stream [count: {Count}]", count);
                    return count;
                }
                throw new InvalidOperationException("Stream is not writable");
            }
            catch (Exception e)
            {
                ReadWriteExceptionHandler(e, "Write");
                throw;
            }
        }

        /// <inheritdoc cref="ITcpClient.Read(byte[])"/>
        public int Read(byte[] buffer) => Read(buffer, 0, buffer.Length);

        /// <inheritdoc cref="ITcpClient.Read(byte[],int,int)"/>
        public virtual int Read(byte[] buffer, int offset, int count)
        {
            if (buffer is null)
                throw new ArgumentNullException(nameof(buffer));

            if (offset < 0)
                throw new ArgumentOutOfRangeException(nameof(offset), "Offset cannot be negative");

            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count), "Count cannot be negative");

            if (offset + count > buffer.Length)
                throw new ArgumentException("Offset and count exceed the buffer array length");

            Log.Debug("Try to read {Count} bytes from stream", count);

            try
            {
                if (!IsConnected)
                {
                    throw new InvalidOperationException("Client is not connected");
                }

                var stream = client.GetStream();
                if (stream.CanRead)
                {
                    // Blocks for at most the socket's ReceiveTimeout; when that runs out the
                    // stream throws an IOException, which the handler treats as a lost connection
                    // and disconnects.
                    var result = stream.Read(buffer, offset, count);
                    Log.Debug("Data was read from the stream [count: {Count}]", result);
                    return result;
                }
                throw new InvalidOperationException("Stream is not readable");
            }
            catch (Exception e)
            {
                ReadWriteExceptionHandler(e, "Read");
                throw;
            }
        }
        
        /// <inheritdoc cref="ITcpClient.HasData"/>
        public bool HasData => client?.Available > 0;

        /// <inheritdoc cref="ITcpClient.IsConnected"/>
        public bool IsConnected
        {
            get
            {
                lock (statusLock)
                {
                    // Reflects only the tracked status; Connecting, Disconnecting and every other
                    // status count as not connected.
                    return status == TcpClientConnectionStatusType.Connected;
                }
            }
        }
        
        /// <inheritdoc cref="ITcpClient.SetUnavailableStatus"/> 
        public void SetUnavailableStatus()
        {
            // SetStatus skips the transition rules, so this applies from any status and leaves an
            // open socket as it is.
            SetStatus(TcpClientConnectionStatusType.Unavailable);
        }

        /// <inheritdoc cref="ITcpClient.SetDiscovered"/>
        public void SetDiscovered()
        {
            SetStatus(TcpClientConnectionStatusType.Discovered);
        }

        /// <inheritdoc cref="ITcpClient.SetNewEndpoint(string,int)"/>
        public void SetNewEndpoint(string ip, int port)
        {
            // An invalid address throws here before the status changes; Available is one of the
            // two statuses from which ConnectAsync starts.
            Endpoint = new IPEndPoint(IPAddress.Parse(ip), port);
            SetStatus(TcpClientConnectionStatusType.Available);
        }
        
        /// <inheritdoc cref="IDisposable.Dispose"/>
        public void Dispose() => Disconnect();

        /// <summary>
        /// Sets the new status if the transition from the current status is allowed
        /// </summary>
        /// <param name="newStatus">Requested status</param>
        /// <returns>True if the status was changed</returns>
        private bool SetAndCheckStatus(TcpClientConnectionStatusType newStatus)
        {
            // Allowed steps are Connecting from Disconnected or Available, Disconnecting from
            // Connected or Connecting, and Available from Disconnected; every other request, and a
            // request for the current status, returns false without a change.
            var result = false;
            lock (statusLock)
            {
                if (newStatus == status)
                {
                    return false;
                }
                
                if (newStatus == TcpClientConnectionStatusType.Connecting &&
                    (status == TcpClientConnectionStatusType.Disconnected ||
                     status == TcpClientConnectionStatusType.Available))
                {
                    // SetStatus takes statusLock again; the lock is reentrant for the same thread,
                    // so the nested call does not deadlock, and the check and the change happen as
                    // one step.
                    SetStatus(newStatus);
                    result = true;
                }
                else if (newStatus == TcpClientConnectionStatusType.Disconnecting &&
                         (status == TcpClientConnectionStatusType.Connected ||
                          status == TcpClientConnectionStatusType.Connecting))
                {
                    SetStatus(newStatus);
                    result = true;
                }
                else if (newStatus == TcpClientConnectionStatusType.Available &&
                         status == TcpClientConnectionStatusType.Disconnected)
                {
                    SetStatus(newStatus);
                    result = true;
                }
            }
            return result;
        }
        
        /// <summary>
        /// Safe set of new status
        /// </summary>
        /// <param name="newStatus"></param>
        private void SetStatus(TcpClientConnectionStatusType newStatus)
        {
            lock (statusLock)
            {
                // Asking for the current status changes nothing and raises no event.
                if (status == newStatus)
                {
                    return;
                }
                var oldStatus = status;
                status = newStatus;
                
                // Handlers run while statusLock is held, so other threads reading Status or
                // IsConnected wait until every handler returns.
                OnStatusChanged(oldStatus, status);
            }
        }

        private void OnStatusChanged(TcpClientConnectionStatusType oldStatus, TcpClientConnectionStatusType newStatus)
        {
            // Each event carries the old and the new status together, for example Connecting and
            // Connected.
            StatusChanged?.Invoke(this, new TcpClientStatusEventArgs(new TcpClientStatusChange(oldStatus, newStatus)));
        }
    }
}
