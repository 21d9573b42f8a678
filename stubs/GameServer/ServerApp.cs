// Stand-in for the game's web server: builds the app, reads `JSON&TOKEN` bodies, writes the replies.
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
    public static class ServerApp
    {
        private static readonly JsonSerializerOptions JsonOut = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            var api = new Api(new GameState());

            // Requests come through the proxy setting in absolute form; the game's paths carry
            // the "/llk" base, the test address does not.
            app.Use((ctx, next) =>
            {
                if (ctx.Request.Path.StartsWithSegments("/llk", out var rest)) ctx.Request.Path = rest;
                return next(ctx);
            });
            app.UseRouting();

            foreach (var (path, handler) in api.Routes())
            {
                app.MapPost(path, ctx => Answer(ctx, api, handler));
            }
            app.MapGet("/head/{id:int}.png", (int id) =>
            {
                byte[] png;
                lock (api) png = api.HeadPng(id);
                return png == null ? Results.NotFound() : Results.Bytes(png, "image/png");
            });
            return app;
        }

        private static async Task Answer(HttpContext ctx, Api api, Func<Req, Reply> handler)
        {
            string body;
            using (var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8)) body = await reader.ReadToEndAsync();
            var req = new Req(ctx.Request.Query, body);
            Reply reply;
            lock (api) reply = handler(req);
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(JsonSerializer.Serialize(
                new { state = reply.State, message = reply.Message, data = reply.Data }, JsonOut));
        }
    }

    /// <summary>A request: its query, the JSON before the last '&amp;' and the token after it.</summary>
    public sealed class Req
    {
        public readonly string Token;
        private readonly IQueryCollection query;
        private readonly JsonElement json;

        public Req(IQueryCollection query, string body)
        {
            this.query = query;
            int amp = body.LastIndexOf('&');
            Token = amp < 0 ? "" : body[(amp + 1)..].Trim();
            string jsonPart = (amp < 0 ? body : body[..amp]).Trim();
            if (jsonPart.StartsWith('{'))
            {
                try { json = JsonDocument.Parse(jsonPart).RootElement; } catch (JsonException) { }
            }
        }

        /// <summary>A query parameter, "" when absent.</summary>
        public string Query(string name) => query[name].ToString();

        public int? QueryInt(string name) => int.TryParse(Query(name), out int v) ? v : null;

        /// <summary>A member of the body JSON as text, null when absent.</summary>
        public string Body(string name)
        {
            if (json.ValueKind != JsonValueKind.Object || !json.TryGetProperty(name, out var v)) return null;
            return v.ValueKind switch
            {
                JsonValueKind.String => v.GetString(),
                JsonValueKind.Null => null,
                _ => v.GetRawText(),
            };
        }

        public int? BodyInt(string name) => int.TryParse(Body(name), out int v) ? v : null;
    }

    public sealed class Reply
    {
        public int State;
        public string Message;
        public object Data;

        public static Reply Ok(object data = null) => new() { State = 200, Message = "success", Data = data };

        public static Reply Fail(string message, object data = null) => new() { State = 500, Message = message, Data = data };
    }
}
