// Part of the stand-in for the till's server: start-up, the form transport and the reply envelope.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http.Features;
using PosServer.Endpoints;

namespace PosServer
{
    internal static class Program
    {
        public static void Main(string[] args)
        {
            int at = Array.IndexOf(args, "--urls");
            string url = at >= 0 && at + 1 < args.Length ? args[at + 1] : "http://127.0.0.1:5080";
            WebApplication app = PosServerHost.Start(url, keepTerminals: true);
            Console.WriteLine("PosServer listening on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }
    }

    public static class PosServerHost
    {
        /// <summary>
        /// Builds a server with its own state loaded from the seed, starts it on url and returns it;
        /// keepTerminals keeps the gateway's activated terminals in terminals.json beside it.
        /// </summary>
        public static WebApplication Start(string url, string seedPath = null, int payWaitSeconds = 38, bool keepTerminals = false)
        {
            string dir = Path.GetDirectoryName(typeof(PosServerHost).Assembly.Location);
            PosState state = PosState.Load(seedPath ?? Path.Combine(dir, "seed.json"));
            state.PayWaitSeconds = payWaitSeconds;
            if (keepTerminals)
            {
                state.KeepTerminalsIn(Path.Combine(dir, "terminals.json"));
            }

            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = dir });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(url);
            builder.Services.Configure<FormOptions>(o => { o.ValueLengthLimit = 64 * 1024 * 1024; o.KeyLengthLimit = 4096; });

            WebApplication app = builder.Build();
            LoginEndpoints.Map(app, state);
            SyncEndpoints.Map(app, state);
            SalesEndpoints.Map(app, state);
            MemberEndpoints.Map(app, state);
            OrderEndpoints.Map(app, state);
            GatewayEndpoints.Map(app, state);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }
    }

    /// <summary>
    /// A refusal: its message goes back as msg with type "0".
    /// </summary>
    internal sealed class PosException : Exception
    {
        public PosException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The form fields (and query string) of one till call.
    /// </summary>
    internal sealed class Req
    {
        private readonly Dictionary<string, string> m_values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string this[string key]
        {
            get { return m_values.TryGetValue(key, out string v) && v != null ? v.Trim() : ""; }
        }

        public bool Has(string key)
        {
            return this[key] != "";
        }

        public int Int(string key, int fallback = 0)
        {
            return int.TryParse(this[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : fallback;
        }

        public JsonObject Json(string key)
        {
            return Js.ParseObject(this[key]) ?? throw new PosException("参数" + key + "格式错误");
        }

        public JsonArray JsonArray(string key)
        {
            if (!Has(key))
            {
                return new JsonArray();
            }
            try
            {
                return JsonNode.Parse(this[key], Js.Loose) as JsonArray ?? new JsonArray();
            }
            catch (JsonException)
            {
                throw new PosException("参数" + key + "格式错误");
            }
        }

        public static async Task<Req> ReadAsync(HttpRequest request)
        {
            Req req = new Req();
            foreach (var kv in request.Query)
            {
                req.m_values[kv.Key] = kv.Value.ToString();
            }
            if (request.HasFormContentType)
            {
                IFormCollection form = await request.ReadFormAsync();
                foreach (var kv in form)
                {
                    req.m_values[kv.Key] = kv.Value.ToString();
                }
            }
            return req;
        }
    }

    /// <summary>
    /// JSON helpers: reading seed and client values as text or numbers, and writing replies.
    /// </summary>
    internal static class Js
    {
        public static readonly JsonNodeOptions Loose = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

        public static readonly JsonSerializerOptions Output = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static JsonObject ParseObject(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            try
            {
                return JsonNode.Parse(text, Loose) as JsonObject;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string S(this JsonNode node, string key)
        {
            return Text(node?[key]);
        }

        public static string Text(JsonNode node)
        {
            if (node is JsonValue v)
            {
                return v.GetValueKind() switch
                {
                    JsonValueKind.String => v.GetValue<string>(),
                    JsonValueKind.Null => "",
                    _ => v.ToJsonString(),
                };
            }
            return node == null ? "" : node.ToJsonString();
        }

        public static decimal D(this JsonNode node, string key)
        {
            return decimal.TryParse(node.S(key), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d) ? d : 0m;
        }

        public static int I(this JsonNode node, string key)
        {
            return (int)Math.Truncate(node.D(key));
        }

        public static long L(this JsonNode node, string key)
        {
            return (long)Math.Truncate(node.D(key));
        }

        public static JsonObject Clone(this JsonObject node)
        {
            return (JsonObject)node.DeepClone();
        }

        public static JsonArray Array(IEnumerable<JsonNode> items)
        {
            JsonArray array = new JsonArray();
            foreach (JsonNode item in items)
            {
                array.Add(item);
            }
            return array;
        }

        public static IEnumerable<JsonObject> Objects(JsonNode array)
        {
            return (array as JsonArray ?? new JsonArray()).OfType<JsonObject>();
        }

        public static JsonObject Ok(string msg, JsonNode data = null)
        {
            JsonObject reply = new JsonObject { ["type"] = "1", ["msg"] = msg };
            if (data != null)
            {
                reply["data"] = data;
            }
            return reply;
        }

        public static JsonObject Fail(string msg)
        {
            return new JsonObject { ["type"] = "0", ["msg"] = msg };
        }

        /// <summary>
        /// One page of items: page is 1-based, a missing or non-positive pagesize means all.
        /// </summary>
        public static IEnumerable<T> Page<T>(IEnumerable<T> items, Req r)
        {
            int page = Math.Max(1, r.Int("page", 1));
            int size = r.Int("pagesize", 0);
            return size > 0 ? items.Skip((page - 1) * size).Take(size) : items;
        }

        public static IResult Write(JsonNode reply)
        {
            return Results.Text(reply.ToJsonString(Output), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Maps a till endpoint for GET and POST; the handler runs under the state's lock and every
        /// answer is HTTP 200 with type and msg.
        /// </summary>
        public static void Till(this WebApplication app, PosState state, string path, Func<Req, JsonObject> handler)
        {
            app.MapMethods(path, new[] { "GET", "POST" }, async (HttpContext ctx) =>
            {
                JsonObject reply;
                try
                {
                    Req req = await Req.ReadAsync(ctx.Request);
                    lock (state.Sync)
                    {
                        reply = handler(req);
                    }
                }
                catch (PosException e)
                {
                    reply = Fail(e.Message);
                }
                catch (Exception e)
                {
                    reply = Fail("服务器处理出错：" + e.Message);
                }
                return Write(reply);
            });
        }
    }
}
