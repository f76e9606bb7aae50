// Stand-in for the Veldevel POS server (not the real one): a small HttpListener on localhost
// that answers the APIs the POS and the uploader call, from what it was sent and what it keeps.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace PosServer
{
    public class PosServer : IDisposable
    {
        public const string SUCCESS = "0000000";
        public const string REFUSED = "9000001";

        private readonly HttpListener listener = new HttpListener();

        /// <summary>What was uploaded: company number → list name (OrderList, ExternOrderList...) → rows.</summary>
        public Dictionary<string, Dictionary<string, List<JObject>>> Kept { get; } = new Dictionary<string, Dictionary<string, List<JObject>>>();

        public PosServer(int port)
        {
            listener.Prefixes.Add("http://localhost:" + port + "/");
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
            using (var server = new PosServer(port))
            {
                server.Start();
                Console.WriteLine("PosServer listening on http://localhost:" + port + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                JObject answer = Answer(context.Request.Url.AbsolutePath, body);
                Console.WriteLine(context.Request.Url.AbsolutePath + " -> " + answer["resultCode"] + " " + answer["resultMsg"]);
                byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public JObject Answer(string path, string body)
        {
            JObject request;
            try { request = JObject.Parse(body); }
            catch (JsonException) { return Result(REFUSED, "unreadable request"); }
            string company = (string)request["companynum"];
            if (string.IsNullOrEmpty(company))
            {
                return Result(REFUSED, "companynum missing");
            }
            lock (Kept)
            {
                if (path.StartsWith("/api/pos/upload/"))
                {
                    return Upload(company, request);
                }
            }
            return Result(REFUSED, "unknown api " + path);
        }

        /// <summary>Keeps every list of the request; a row replaces the kept row with the same first field (its sequence).</summary>
        private JObject Upload(string company, JObject request)
        {
            if (!Kept.TryGetValue(company, out var lists))
            {
                Kept[company] = lists = new Dictionary<string, List<JObject>>();
            }
            int count = 0;
            foreach (var list in request.Properties().Where(p => p.Value is JArray))
            {
                if (!lists.TryGetValue(list.Name, out var rows))
                {
                    lists[list.Name] = rows = new List<JObject>();
                }
                foreach (JObject row in list.Value.OfType<JObject>())
                {
                    var key = row.Properties().FirstOrDefault()?.Value;
                    rows.RemoveAll(r => JToken.DeepEquals(r.Properties().FirstOrDefault()?.Value, key));
                    rows.Add(row);
                    count++;
                }
            }
            return Result(SUCCESS, count + " rows kept");
        }

        private static JObject Result(string code, string message)
        {
            return new JObject { ["resultCode"] = code, ["resultMsg"] = message };
        }
    }
}
