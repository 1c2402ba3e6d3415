using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Xml.Linq;
using Xamarin.Forms;
using Xunit;

namespace boom.Tests
{
    /// <summary>The verse server replacement, started on a free port of this machine.</summary>
    public sealed class VerseServer : IDisposable
    {
        public readonly Uri Address = new($"http://127.0.0.1:{FreePort()}");
        readonly Process process;

        public VerseServer()
        {
            process = Process.Start(new ProcessStartInfo("dotnet", $"Mannakorn.dll --urls {Address}")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true,
            });
            // Blocks on the server's console output until its startup line announcing that it
            // listens has been read, so no test sends a request before the port is open.
            while (!process.StandardOutput.ReadLine().Contains("Now listening")) { }
            Forms.Program.Init();
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose() => process.Kill();
    }

    public class VerseAppTests(VerseServer server) : IClassFixture<VerseServer>
    {
        static readonly (string, string)[] verses = XDocument.Load(AppContext.BaseDirectory + "verses.xml").Root
            .Elements().Select(v => (v.Element("Quote").Value, v.Element("Reference").Value)).ToArray();

        static (string, string) Shown(Page page) =>
            (Forms.Program.Label(page, "QuoteLabel").Text, Forms.Program.Label(page, "ReferenceLabel").Text);

        [Fact]
        public void StartShowsAServedVerse()
        {
            HttpClient.DefaultProxy = new WebProxy(server.Address);
            Assert.Contains(Shown(Forms.Program.Start()), verses);
        }

        [Fact]
        public void ButtonFetchesAnotherVerse()
        {
            HttpClient.DefaultProxy = new WebProxy(server.Address);
            var page = Forms.Program.Start();
            // The labels are blanked first so that any verse shown afterwards must have come from
            // the tap.
            Forms.Program.Label(page, "QuoteLabel").Text = Forms.Program.Label(page, "ReferenceLabel").Text = "";
            Forms.Program.Tap(page);
            Assert.Contains(Shown(page), verses);
        }

        [Fact]
        public void UnreachableServerShowsTheError()
        {
            HttpClient.DefaultProxy = new WebProxy($"http://127.0.0.1:{VerseServer.FreePort()}");
            var page = Forms.Program.Start();
            // The expected error comes from loading the same address directly through the same
            // dead proxy, and its message and source are compared with the two labels.
            var error = Record.Exception(() => XDocument.Load("http://mannakorn.se/xml/random/"));
            Assert.Equal((error.Message, error.Source), Shown(page));
        }

        [Fact]
        public void SlowServerLeavesTheStartFree()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The listener never accepts or replies, so the app's request stays pending and the
            // labels are expected to be still unset right after MainPage is built.
            HttpClient.DefaultProxy = new WebProxy($"http://{listener.LocalEndpoint}");
            Assert.Equal((null, null), Shown(new App().MainPage));
            listener.Stop();
        }
    }
}
