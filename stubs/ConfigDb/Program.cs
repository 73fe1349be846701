// Plain stand-in for the game's remote-config (realtime) database: serves GET/PUT of JSON at
// paths of one tree kept in a file, on 127.0.0.1 only.
// Usage: dotnet run --project stubs/ConfigDb -- <tree-file.json> [port]   (default port 5055)
// Serves until killed (Ctrl+C / SIGTERM); stdin is not read. Tests can use ConfigDb.Server directly.
// As in the real database, a missing value or an empty object reads back as the literal null.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ConfigDb
{
    public class Server : IDisposable
    {
        public readonly string TreeFile;
        public readonly string Url;
        private readonly HttpListener listener = new HttpListener();
        private readonly object treeLock = new object();
        private JObject tree = new JObject();

        public Server(string treeFile, int port)
        {
            TreeFile = Path.GetFullPath(treeFile);
            Url = "http://127.0.0.1:" + port + "/";
            if (File.Exists(TreeFile))
            {
                tree = Parse(File.ReadAllText(TreeFile)) as JObject ?? new JObject();
            }
            listener.Prefixes.Add(Url);
        }

        public void Start()
        {
            listener.Start();
            Thread loop = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            });
            loop.IsBackground = true;
            loop.Start();
        }

        public void Stop()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
        }

        public void Dispose()
        {
            Stop();
            listener.Close();
        }

        private void Serve(HttpListenerContext ctx)
        {
            try
            {
                Handle(ctx);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("ConfigDb: " + e.Message);
                ctx.Response.Abort();
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            string method = ctx.Request.HttpMethod;
            // Only GET and PUT are served; PATCH, POST and DELETE, which the real database's REST
            // interface also accepts, get 405 here.
            if (method != "GET" && method != "PUT")
            {
                Respond(ctx, 405, Error("method not allowed: " + method));
                return;
            }
            if (!path.EndsWith(".json"))
            {
                Respond(ctx, 404, Error("paths must end in .json"));
                return;
            }
            string[] keys = path.Substring(0, path.Length - 5).Split('/', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < keys.Length; i++)
            {
                keys[i] = Uri.UnescapeDataString(keys[i]);
            }
            JToken value = null;
            if (method == "PUT")
            {
                try
                {
                    using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    {
                        value = Parse(reader.ReadToEnd());
                    }
                }
                catch (JsonException e)
                {
                    Respond(ctx, 400, Error("invalid JSON: " + e.Message));
                    return;
                }
            }
            string text;
            lock (treeLock)
            {
                JToken node = tree;
                if (method == "GET")
                {
                    foreach (string key in keys)
                    {
                        node = (node as JObject)?[key];
                    }
                }
                else if (keys.Length == 0)
                {
                    node = tree = value as JObject ?? new JObject();
                    Save();
                }
                else
                {
                    JObject parent = tree;
                    for (int i = 0; i < keys.Length - 1; i++)
                    {
                        if (!(parent[keys[i]] is JObject child))
                        {
                            child = new JObject();
                            parent[keys[i]] = child;
                        }
                        parent = child;
                    }
                    parent[keys[keys.Length - 1]] = node = value;
                    Save();
                }
                bool empty = node == null || node.Type == JTokenType.Null || (node is JObject o && o.Count == 0);
                text = empty ? "null" : node.ToString(Formatting.None);
            }
            Respond(ctx, 200, text);
        }

        private void Save()
        {
            File.WriteAllText(TreeFile + ".tmp", tree.ToString(Formatting.Indented));
            File.Move(TreeFile + ".tmp", TreeFile, true);
        }

        private static JToken Parse(string json)
        {
            // Dates stay strings so stored text round-trips unchanged; trailing content is an error.
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                JToken token = JToken.ReadFrom(reader);
                if (reader.Read())
                {
                    throw new JsonReaderException("unexpected content after the JSON value");
                }
                return token;
            }
        }

        private static string Error(string message)
        {
            return new JObject { ["error"] = message }.ToString(Formatting.None);
        }

        private static void Respond(HttpListenerContext ctx, int status, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("usage: ConfigDb <tree-file.json> [port]");
                return 2;
            }
            Server server = new Server(args[0], args.Length > 1 ? int.Parse(args[1]) : 5055);
            server.Start();
            Console.WriteLine("ConfigDb listening on " + server.Url + " (tree in " + server.TreeFile + ")");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
