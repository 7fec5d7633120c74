// Stand-in for the classifieds site of Los Tiempos, which can't be reached here. It listens on 127.0.0.1
// and is reached as an HTTP proxy: a GET of the classifieds page of a date and subsection is answered
// from an ads file (one ad a line: subsection, date DD-MM-YYYY and text, separated by tabs); any other
// address gets 404.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace LosTiempos
{
    public class LosTiemposServer : IDisposable
    {
        #region ########## ATTRIBUTES ##########

        private const string PAGE_HOST = "www.lostiempos.com";

        private const string PAGE_PATH = "/clasificados-subseccion.php";

        private const string AD_FORMAT = "<p><span class=\"en_rouge\"><span class=\"en_gris\">{0}. {1}</span></span></p>\n";

        private readonly TcpListener _listener;

        private readonly string _adsFilePath;

        #endregion

        #region ########## PROPERTIES ##########

        public int Port { get; private set; }

        #endregion

        #region ########## METHODS ##########

        public LosTiemposServer(int port, string adsFilePath)
        {
            _adsFilePath = adsFilePath;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;

            Task.Run(AcceptClients);
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private async Task AcceptClients()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(client));
            }
        }

        private void Answer(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }

                string page = request.Length == 3 && request[0] == "GET" ? GetPage(request[1]) : null;
                byte[] body = Encoding.UTF8.GetBytes(page ?? "Not Found");
                string head = string.Format("HTTP/1.1 {0}\r\nContent-Type: text/html; charset=utf-8\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n",
                    page == null ? "404 Not Found" : "200 OK", body.Length);

                stream.Write(Encoding.ASCII.GetBytes(head));
                stream.Write(body);
            }
        }

        private string GetPage(string address)
        {
            Uri uri;
            if (!Uri.TryCreate(address, UriKind.Absolute, out uri) || uri.Host != PAGE_HOST || uri.AbsolutePath != PAGE_PATH) return null;

            var query = HttpUtility.ParseQueryString(uri.Query);
            if (query["seccion"] != "4" || query["fecha"] == null || query["subseccion"] == null) return null;

            var page = new StringBuilder("<html><body>\n");
            foreach (string line in File.ReadAllLines(_adsFilePath))
            {
                string[] ad = line.Split('\t');
                if (ad.Length == 3 && ad[0] == query["subseccion"] && ad[1] == query["fecha"])
                {
                    page.AppendFormat(AD_FORMAT, ad[1].Replace('-', '.'), ad[2]);
                }
            }
            return page.Append("</body></html>\n").ToString();
        }

        #endregion
    }
}
