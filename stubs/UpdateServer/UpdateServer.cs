/*
 * Stand-in for the program's update server, which is outside the program. It publishes a release
 * folder as an update source on this machine: the release's files zipped into the package
 * (Update.zip), the package's SHA-256 checksum (Update.zip.sha256) and the release's description
 * (UpdateDescription.xml, written by the program's own UpdateDescriptionCreator), all served over
 * HTTP under http://localhost:<port>/updates/.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Ionic.Zip;
using lanleLor.Base.Interfaces;
using lanleLor.Update;
using lanleLor.Update.UpdateDownloaders;

namespace UpdateServer
{
    public class UpdateServer : IDisposable
    {
        public const string PackageName = "Update.zip";
        private const string PathPrefix = "/updates/";

        private readonly string _releaseDirectory;
        private readonly System.Version _release;
        private readonly BrandingMode _branding;
        private readonly string _publishedDirectory;
        private TcpListener _listener;
        private Thread _thread;

        public UpdateServer(string releaseDirectory, System.Version release, BrandingMode branding, int port)
        {
            _releaseDirectory = releaseDirectory;
            _release = release;
            _branding = branding;
            Port = port;
            _publishedDirectory = Path.Combine(Path.GetTempPath(), "UpdateServer-" + Guid.NewGuid().ToString("N"));
        }

        public int Port { get; private set; }

        public string SourceLocation => $"http://localhost:{Port}{PathPrefix}";

        /// <summary>
        /// Publishes the release and listens on the loopback address (a free port when the port
        /// given is 0).
        /// </summary>
        public void Start()
        {
            Publish();
            _listener = new TcpListener(IPAddress.Loopback, Port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _thread = new Thread(Serve) { IsBackground = true, Name = "UpdateServer" };
            _thread.Start();
        }

        public void Dispose()
        {
            _listener?.Stop();
            if (Directory.Exists(_publishedDirectory))
                Directory.Delete(_publishedDirectory, true);
        }

        private void Publish()
        {
            Directory.CreateDirectory(_publishedDirectory);
            var package = Path.Combine(_publishedDirectory, PackageName);
            using (var zip = new ZipFile())
            {
                zip.AddDirectory(_releaseDirectory);
                zip.Save(package);
            }
            File.WriteAllText(package + HttpBasedUpdateDownloader.ChecksumExtension, UpdateValidator.ComputeChecksum(package));

            var description = new UpdateDescriptionCreator(new LocalAssemblyProvider(_releaseDirectory))
                .CreateUpdateDescription(_release, _branding, PackageName);
            using (var stream = File.Create(Path.Combine(_publishedDirectory, UpdateDescription.FileName)))
            {
                UpdateDescription.Serializer.Serialize(stream, description);
            }
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception exception) when (exception is SocketException || exception is ObjectDisposedException || exception is InvalidOperationException)
                {
                    return;
                }
                using (client)
                {
                    try
                    {
                        Answer(client.GetStream());
                    }
                    catch (IOException)
                    {
                        // The client went away.
                    }
                }
            }
        }

        /// <summary>
        /// Answers one GET request for a published file with the file, anything else with 404.
        /// </summary>
        private void Answer(NetworkStream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            var requestLine = reader.ReadLine() ?? string.Empty;
            string header;
            while (!string.IsNullOrEmpty(header = reader.ReadLine()))
            {
            }

            var parts = requestLine.Split(' ');
            var path = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : string.Empty;
            var name = path.StartsWith(PathPrefix) ? path.Substring(PathPrefix.Length) : null;
            var file = name == null || name.Contains("/") || name.Contains("\\") ? null : Path.Combine(_publishedDirectory, name);

            byte[] body;
            string status;
            if (parts[0] == "GET" && file != null && File.Exists(file))
            {
                body = File.ReadAllBytes(file);
                status = "200 OK";
            }
            else
            {
                body = Encoding.ASCII.GetBytes("Not found");
                status = "404 Not Found";
            }

            var head = Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: application/octet-stream\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }
    }
}
