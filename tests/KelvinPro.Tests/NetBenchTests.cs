/*
 * Runs the speed test against a real local server and then without it. It picks a free port,
 * starts the SpeedServer stub under mono, and points the app at it through the KELVIN_SPEED_URL
 * and KELVIN_PING_HOSTS environment variables. Then it checks that the result tiles hold numbers.
 * After killing the server, the same call must report failure and reset every tile to "—"; the
 * finally block kills the server and clears the variables so other tests see defaults.
 */
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace KelvinPro.Tests;

public class NetBenchTests
{
    [Fact]
    public void SpeedTestMeasuresLocalServerAndFailsWithoutIt()
    {
        var root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "KelvinPro.sln"))) root = Path.GetDirectoryName(root)!;
        // Port 0 asks the OS for a free port, and the listener is stopped at once so the server
        // can bind it.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        var exe = Path.Combine(root, "stubs", "SpeedServer", "bin", "Debug", "net48", "SpeedServer.exe");
        var server = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {port}") { UseShellExecute = false })!;
        Environment.SetEnvironmentVariable("KELVIN_SPEED_URL", "http://127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("KELVIN_PING_HOSTS", "Local=127.0.0.1");
        MainForm? form = null;
        try
        {
            // The server gets up to 50 tries, 100 ms apart (about 5 s), to accept a connection
            // before the form opens.
            for (int i = 0; i < 50; i++)
                try { new TcpClient("127.0.0.1", port).Close(); break; } catch { Thread.Sleep(100); }
            form = TestKit.OpenForm();
            string[] tiles = { "_nbDownVal", "_nbUpVal", "_nbPingVal" };
            form.FillNetResults();
            foreach (var t in tiles)
                Assert.True(double.TryParse(TestKit.Get<Label>(form, t).Text, NumberStyles.Any, CultureInfo.InvariantCulture, out _), t);
            Assert.Contains("Local 127.0.0.1", TestKit.Get<Label>(form, "_nbDetails").Text);

            server.Kill();
            server.WaitForExit();
            form.FillNetResults();
            Assert.Equal(Loc.T("Speed test failed — the speed server could not be reached."), TestKit.Get<Label>(form, "_nbStatus").Text);
            foreach (var t in tiles) Assert.Equal("—", TestKit.Get<Label>(form, t).Text);
        }
        finally
        {
            form?.Dispose();
            if (!server.HasExited) server.Kill();
            Environment.SetEnvironmentVariable("KELVIN_SPEED_URL", null);
            Environment.SetEnvironmentVariable("KELVIN_PING_HOSTS", null);
        }
    }
}
