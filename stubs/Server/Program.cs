// Stand-in for the app's servers: the backend stand-in's program. It listens on the ports of the
// app's own sydenor.ini (copied beside it as StreamingAssets/sydenor.ini), on UDP 127.0.0.1:123
// for SNTP and on UDP 127.0.0.1:14325 for the multiplayer relay, with its state seeded from Data/,
// prints for each seeded account a custom token for the deep-link sign-in, then logs each request
// on one line until Ctrl+C. A taken port ends it with a message naming the port; an SNTP port that
// cannot be bound (123 without root) is logged, and it runs without the time server.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace BackendStandIn
{
    public static class Program
    {
        private const int SntpPort = 123;

        public static async Task<int> Main(string[] args)
        {
            var services = ServerHost.ReadIni(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "sydenor.ini"));
            ServerHost host;
            try
            {
                host = await ServerHost.StartAsync(services, Path.Combine(AppContext.BaseDirectory, "Data"), SntpPort, Relay.DefaultPort, Console.WriteLine);
            }
            catch (IOException e)
            {
                Console.Error.WriteLine("The server cannot start: " + e.Message);
                return 1;
            }

            foreach (var service in host.Urls.OrderBy(s => s.Value.Port))
                Console.WriteLine($"{service.Key} = {service.Value}");
            Console.WriteLine(host.SntpPort is { } sntp ? $"SNTP on udp://127.0.0.1:{sntp}" : "SNTP: none (its port cannot be bound)");
            Console.WriteLine($"Multiplayer relay on udp://127.0.0.1:{host.RelayPort}");
            Console.WriteLine("Sign in with an e-mail and its password, or start the program with the deep link of an account:");
            foreach (var account in host.State.Accounts)
                Console.WriteLine($"  {account.Email}: dotnet run --project start -- \"com.sydenor://login-by-token?token={host.State.IssueCustomToken(account)}\"");
            Console.WriteLine("Ctrl+C stops the server.");

            await host.WaitForShutdownAsync();
            await host.DisposeAsync();
            return 0;
        }
    }
}
