// Stand-in for the game's own servers, one local process on 127.0.0.1 at free ports, stopped when its standard input closes:
// the stats server (country lookup, analytics events), the YooMoney payment server, file downloads (ghost-ship data, device blacklist) and an NTP server.
// Usage: dotnet Servers.dll [--files DIR] [--country CODE] [--ntp-time 2030-01-02T03:04:05Z] [--ntp-silent true]
// Prints one line first: "http=http://127.0.0.1:PORT/ ntp=PORT".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class Program
{
    static readonly object gate = new object();
    static readonly List<string> requests = new List<string>();
    static string filesFolder = "files";
    static string country = "DE";
    static DateTime? ntpTime;
    static bool ntpSilent;

    public static int Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--files") filesFolder = args[i + 1];
            else if (args[i] == "--country") country = args[i + 1];
            else if (args[i] == "--ntp-silent") ntpSilent = args[i + 1] == "true";
            else if (args[i] == "--ntp-time") ntpTime = DateTime.Parse(args[i + 1], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        }
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        http.Start();
        var ntp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        new Thread(() => ServeHttp(http)) { IsBackground = true }.Start();
        new Thread(() => ServeNtp(ntp)) { IsBackground = true }.Start();
        Console.WriteLine("http=http://127.0.0.1:" + port + "/ ntp=" + ((IPEndPoint)ntp.Client.LocalEndPoint).Port);
        Console.Out.Flush();
        while (Console.ReadLine() != null)
        {
        }
        http.Stop();
        ntp.Close();
        return 0;
    }

    static void ServeHttp(HttpListener http)
    {
        while (http.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = http.GetContext();
            }
            catch (HttpListenerException)
            {
                return;
            }
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string path = context.Request.Url.AbsolutePath;
            int status = 200;
            byte[] answer;
            lock (gate)
            {
                if (!path.StartsWith("/test/"))
                    requests.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + (body == "" ? "" : " " + body));
                if (path == "/country")
                    answer = Text(country);
                else if (path == "/analytics")
                    answer = Text("ok");
                else if (path.StartsWith("/files/"))
                {
                    string file = Path.Combine(filesFolder, Path.GetFileName(path));
                    if (File.Exists(file))
                        answer = File.ReadAllBytes(file);
                    else
                    {
                        status = 404;
                        answer = Text("not found");
                    }
                }
                else if (path.StartsWith("/ymoney/"))
                    answer = Text(YooMoney.Answer(path.Substring("/ymoney".Length), body, context.Request.Headers["HC_SIGN"], "http://127.0.0.1:" + context.Request.Url.Port + "/"));
                else if (path == "/test/requests")
                    answer = Text(string.Join("\n", requests));
                else if (path == "/test/pay")
                    answer = Text(YooMoney.SetAnswer(context.Request.QueryString["status"], context.Request.QueryString["payment"]));
                else
                {
                    status = 404;
                    answer = Text("not found");
                }
            }
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }

    static byte[] Text(string text) { return Encoding.UTF8.GetBytes(text); }

    static void ServeNtp(UdpClient ntp)
    {
        var epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        while (true)
        {
            IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
            byte[] query;
            try
            {
                query = ntp.Receive(ref from);
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                return;
            }
            lock (gate) requests.Add("NTP " + query.Length + " bytes");
            // A real NTP server answers every query. With --ntp-silent true, this one records the
            // query and sends nothing back.
            if (ntpSilent)
                continue;
            // When --ntp-time is given, every reply reports that same fixed instant rather than a
            // running clock, as a real NTP server would.
            double millis = ((ntpTime ?? DateTime.UtcNow) - epoch).TotalMilliseconds;
            ulong seconds = (ulong)(millis / 1000), fraction = (ulong)(millis % 1000 * 4294967296.0 / 1000);
            // Apart from the first byte, only the transmit timestamp in bytes 40 to 47 is filled.
            // Stratum and the reference, originate and receive timestamps stay zero, although a
            // real NTP server sets them.
            var reply = new byte[48];
            reply[0] = 0x1C;
            for (int i = 0; i < 4; i++)
            {
                reply[40 + i] = (byte)(seconds >> (24 - 8 * i));
                reply[44 + i] = (byte)(fraction >> (24 - 8 * i));
            }
            ntp.Send(reply, reply.Length, from);
        }
    }
}
