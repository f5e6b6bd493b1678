using System.IO.Pipes;
using System.Text;

namespace Sydenor.Backend.PlatformSpecific.Windows
{
    /// <summary>
    /// Sends one message to the running instance's pipe server.
    /// </summary>
    public static class WindowsAppPipeClient
    {
        private const int ConnectTimeoutMilliseconds = 3000;

        /// <exception cref="System.TimeoutException">no server answered in time</exception>
        public static void SendMessageToServer(string pipeName, string message)
        {
            using var client = new NamedPipeClientStream(".", pipeName, PipeDirection.Out);
            client.Connect(ConnectTimeoutMilliseconds);
            var bytes = Encoding.UTF8.GetBytes(message);
            client.Write(bytes, 0, bytes.Length);
            client.Flush();
        }
    }
}
