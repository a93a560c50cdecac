/*
 * Runs a small HTTP server on the host and port of its first argument, serving each connection on
 * its own thread. It reads the request line, headers and a Content-Length body, and lets Handle
 * pick the reply. It adds the debug-mode header and Connection: close to every reply before
 * writing the status line, headers and UTF-8 body. Passkeys from enableModuleConfig and job
 * statuses posted to JobStatus are kept in memory, under locks, only while it runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Utilities;
using Utilities.Http;

namespace Backoffice
{
    /// <summary>
    /// Stands in for the backoffice server, for the library's tests and example: serves the login
    /// page, enableModuleConfig and JobStatus for one user, over plain HTTP/1.1 on a TcpListener
    /// (Mono's HttpListener refuses a POST without Content-Length, which Mono's client sends).
    /// Usage: Backoffice.exe URL USERNAME PASSWORD [--debug]
    /// </summary>
    public class Program
    {
        private static readonly Regex MODULE_CALL = new Regex("^/[^/]+/[^/]+/(enableModuleConfig|JobStatus/([0-9]+))$");

        private static string _username;
        private static string _password;
        private static bool _debug;
        private static readonly HashSet<string> passKeys = new HashSet<string>();
        private static readonly Dictionary<string, string> jobStatuses = new Dictionary<string, string>();

        public static void Main(string[] args)
        {
            var url = new Uri(args[0]);
            _username = args[1];
            _password = args[2];
            _debug = args.Length > 3 && args[3] == "--debug";

            var listener = new TcpListener(IPAddress.Parse(url.Host), url.Port);
            listener.Start();
            Console.WriteLine("Backoffice stand-in listening on " + url);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)).Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    var requestLine = ReadLine(stream).Split(' ');
                    // A connection that sends nothing, such as stubs/run's check that this answers.
                    if (requestLine.Length < 3)
                        return;
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (var line = ReadLine(stream); line != ""; line = ReadLine(stream))
                        headers[line.Substring(0, line.IndexOf(':'))] = line.Substring(line.IndexOf(':') + 1).Trim();

                    var body = new byte[headers.ContainsKey("Content-Length") ? int.Parse(headers["Content-Length"]) : 0];
                    for (var read = 0; read < body.Length; )
                        read += stream.Read(body, read, body.Length - read);

                    var responseHeaders = new Dictionary<string, string>();
                    string responseBody;
                    var status = Handle(requestLine[0], requestLine[1], headers, Encoding.UTF8.GetString(body), responseHeaders, out responseBody);
                    responseHeaders[LogUtils.DEBUG_MODE_HEADER] = _debug ? "true" : "false";
                    responseHeaders["Connection"] = "close";

                    var reply = new StringBuilder(string.Format("HTTP/1.1 {0} {1}\r\n", (int)status, status));
                    foreach (var header in responseHeaders)
                        reply.Append(header.Key + ": " + header.Value + "\r\n");
                    var replyBody = Encoding.UTF8.GetBytes(responseBody);
                    reply.Append("Content-Length: " + replyBody.Length + "\r\n\r\n");
                    var replyHead = Encoding.ASCII.GetBytes(reply.ToString());
                    stream.Write(replyHead, 0, replyHead.Length);
                    stream.Write(replyBody, 0, replyBody.Length);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
            }
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != -1 && b != '\n')
                if (b != '\r')
                    line.Append((char)b);
            return line.ToString();
        }

        /// <summary>
        /// Answers one request: fills the response headers and body, and returns the status.
        /// </summary>
        private static HttpStatusCode Handle(string method, string path, Dictionary<string, string> headers, string body, Dictionary<string, string> response, out string responseBody)
        {
            response["Content-Type"] = "application/json";
            if (path == "/" && method == "GET")
            {
                response["Content-Type"] = "text/html";
                responseBody = "<html><body><form method=\"post\">Login</form></body></html>";
                return HttpStatusCode.OK;
            }

            var call = MODULE_CALL.Match(path);
            if (!call.Success)
            {
                responseBody = "{\"error\":{\"name\":\"Not found\"}}";
                return HttpStatusCode.NotFound;
            }
            if (!IsAuthorized(headers))
            {
                responseBody = "{\"error\":{\"name\":\"Invalid credentials\"}}";
                return HttpStatusCode.Unauthorized;
            }

            if (call.Groups[1].Value == "enableModuleConfig")
            {
                var passKey = Guid.NewGuid().ToString();
                lock (passKeys) passKeys.Add(passKey);
                response[ProgressionResponseHeadersProcessor.PASSKEY_HEADER] = passKey;
                responseBody = "{}";
                return HttpStatusCode.OK;
            }

            var id = call.Groups[2].Value;
            lock (jobStatuses)
            {
                // The client encrypts the JSON and then escapes accented characters.
                if (method == "POST")
                    jobStatuses[id] = EncryptionUtils.Decrypt(Regex.Unescape(body));
                if (!jobStatuses.ContainsKey(id))
                {
                    responseBody = "{\"error\":{\"name\":\"No job status " + id + "\"}}";
                    return HttpStatusCode.NotFound;
                }
                responseBody = jobStatuses[id];
                return HttpStatusCode.OK;
            }
        }

        /// <summary>
        /// Basic credentials are Base64 of the encrypted "username:password", or of the username
        /// alone beside a passkey that this server handed out.
        /// </summary>
        private static bool IsAuthorized(Dictionary<string, string> headers)
        {
            string authorization, credentials, passKey;
            if (!headers.TryGetValue("Authorization", out authorization) || !authorization.StartsWith("Basic "))
                return false;
            try
            {
                credentials = EncryptionUtils.Decrypt(Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))));
            }
            catch (Exception)
            {
                return false;
            }
            if (credentials == _username + ":" + _password)
                return true;
            lock (passKeys)
                return credentials == _username && headers.TryGetValue(ProgressionResponseHeadersProcessor.PASSKEY_HEADER, out passKey) && passKeys.Contains(passKey);
        }
    }
}
