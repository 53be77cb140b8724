// Stand-in of the game's server (the hosts game-server.example and game-api.example in src/): a small HTTP
// server on 127.0.0.1 only. Usage: GameServer [port|url] [data-file]; the port comes from the first argument
// (a port or a URL; 0 picks a free port) or else from GAME_SERVER_URL (default 5080); the data file from the
// second argument or GAME_SERVER_DATA, else server.json beside the program. Once listening it prints its base
// URL as the first line of output. The data file (server state, versions, coupons) is re-read on every request,
// so it can be edited while running. Which player used which coupon is kept in memory and in
// <data-file-name>.used.json beside the data file, so a restart keeps it.
//   GET  /info/server    -> the data's "server" object {state, title, description, expectedTime}
//   GET  /version        -> the data's "version" object {minimum_version, current_version}
//   GET  /time           -> {"time": now as "yyyy-MM-dd HH:mm:ss"}
//   POST /coupon/use     (form id, coupon) -> {result_code: 1, result: [items]}, 0 = no such coupon,
//                         2 = this player already used it (the game grants on 1, then calls /coupon/provide)
//   POST /coupon/provide (form id, coupon) -> {result_code} with the same codes; marks the coupon used by the player
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

class Program
{
    static readonly JsonSerializerOptions sJson = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static string sDataPath;
    static string sUsedPath;
    static Dictionary<string, HashSet<string>> sUsed = new Dictionary<string, HashSet<string>>();

    static void Main(string[] args)
    {
        string portArg = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        int port = string.IsNullOrEmpty(portArg) ? 5080 : int.TryParse(portArg, out int p) ? p : new Uri(portArg).Port;
        if (port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        sDataPath = Path.GetFullPath(args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? Path.Combine(AppContext.BaseDirectory, "server.json"));
        sUsedPath = Path.ChangeExtension(sDataPath, ".used.json");
        if (File.Exists(sUsedPath)) sUsed = JsonSerializer.Deserialize<Dictionary<string, HashSet<string>>>(File.ReadAllText(sUsedPath));

        string url = "http://127.0.0.1:" + port + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Console.WriteLine(url.TrimEnd('/'));
        Console.Out.Flush();

        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            int status = 200;
            string body;
            try
            {
                body = Answer(context.Request);
                if (body == null) { status = 404; body = "{\"error\":\"not found\"}"; }
            }
            catch (Exception e)
            {
                status = 500;
                body = JsonSerializer.Serialize(new { error = e.Message }, sJson);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static string Answer(HttpListenerRequest request)
    {
        string route = request.HttpMethod + " " + request.Url.AbsolutePath;
        JsonNode data = JsonNode.Parse(File.ReadAllText(sDataPath));
        if (route == "GET /info/server") return data["server"].ToJsonString(sJson);
        if (route == "GET /version") return data["version"].ToJsonString(sJson);
        if (route == "GET /time") return JsonSerializer.Serialize(new { time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }, sJson);
        if (route != "POST /coupon/use" && route != "POST /coupon/provide") return null;

        string form;
        using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) form = reader.ReadToEnd();
        var fields = System.Web.HttpUtility.ParseQueryString(form);
        string id = fields["id"] ?? string.Empty;
        string coupon = fields["coupon"] ?? string.Empty;
        JsonNode items = data["coupons"]?[coupon];
        HashSet<string> used;
        if (!sUsed.TryGetValue(id, out used)) used = new HashSet<string>();

        if (items == null) return "{\"result_code\":0}";
        if (used.Contains(coupon)) return "{\"result_code\":2}";
        if (route == "POST /coupon/use")
            return new JsonObject { ["result_code"] = 1, ["result"] = items.DeepClone() }.ToJsonString(sJson);

        used.Add(coupon);
        sUsed[id] = used;
        File.WriteAllText(sUsedPath, JsonSerializer.Serialize(sUsed, sJson));
        return "{\"result_code\":1}";
    }
}
