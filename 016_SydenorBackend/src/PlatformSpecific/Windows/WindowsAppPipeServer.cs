using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Backend.PlatformSpecific.Windows
{
    /// <summary>
    /// Named-pipe server of the running instance: each client connection carries one UTF-8
    /// message, which is handed to the callback on the server's own thread.
    /// </summary>
    public class WindowsAppPipeServer
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly string pipeName;
        private CancellationTokenSource cancellation;
        private Task loop;

        public WindowsAppPipeServer(string pipeName)
        {
            this.pipeName = pipeName;
        }

        public void Start(Action<string> onMessageReceived)
        {
            if (loop != null)
            {
                throw new InvalidOperationException("The pipe server is already running.");
            }

            cancellation = new CancellationTokenSource();
            var token = cancellation.Token;
            loop = Task.Run(() => RunAsync(onMessageReceived, token));
        }

        public void Stop()
        {
            if (loop == null)
            {
                return;
            }

            cancellation.Cancel();
            try
            {
                loop.Wait(TimeSpan.FromSeconds(2));
            }
            catch (AggregateException)
            {
                // The loop ends by cancellation.
            }
            cancellation.Dispose();
            cancellation = null;
            loop = null;
        }

        private async Task RunAsync(Action<string> onMessageReceived, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    using var server = new NamedPipeServerStream(pipeName, PipeDirection.In, 1,
                        PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                    await server.WaitForConnectionAsync(token).ConfigureAwait(false);

                    using var reader = new StreamReader(server, Encoding.UTF8);
                    var message = await reader.ReadToEndAsync().ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(message))
                    {
                        onMessageReceived(message);
                    }
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception e)
                {
                    Log.Warn(e, "Pipe server error on {PipeName}", pipeName);
                }
            }
        }
    }
}
