// Stand-in for the game's online leaderboard server (a game's server is not rebuilt): a small working one
// on loopback, written from what Leaderboard.cs asks of it. Rows live in memory while it runs.
//   GET /leaderboard          {"leaderboard":[rows]}, most enemies absorbed first
//   GET /leaderboard/phase/N  the rows whose phase is N, same shape
//   POST /leaderboard         one row, stored when its token is the MD5 hex of name + enemies_absorbed + the
//                             signing key that LeaderboardRow uses; 403 for a wrong token, 400 for a body that is not a row
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

public class LeaderboardServer
{
    const string SigningKey = "YOUR_SIGNING_KEY";
    readonly HttpListener listener = new HttpListener();
    readonly List<Row> rows = new List<Row>();

    public class Row
    {
        public string name { get; set; }
        public int enemies_absorbed { get; set; }
        public int phase { get; set; }
        public float radius { get; set; }
        public float composition_offense { get; set; }
        public float composition_defense { get; set; }
        public float composition_movement { get; set; }
        public string token { get; set; }
    }

    public static void Main(string[] args)
    {
        string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
        new LeaderboardServer(prefix);
        Console.WriteLine("Leaderboard server listening on " + prefix);
        Thread.Sleep(Timeout.Infinite);
    }

    public LeaderboardServer(string prefix)
    {
        listener.Prefixes.Add(prefix);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop() { listener.Close(); }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
            using (HttpListenerResponse response = context.Response)
            {
                (int status, object body) = Handle(context.Request);
                byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(body));
                response.StatusCode = status;
                response.ContentType = "application/json";
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
        }
    }

    (int, object) Handle(HttpListenerRequest request)
    {
        string path = request.Url.AbsolutePath.TrimEnd('/');
        const string phasePath = "/leaderboard/phase/";
        lock (rows)
        {
            if (request.HttpMethod == "GET" && path == "/leaderboard") return (200, Board(r => true));
            if (request.HttpMethod == "GET" && path.StartsWith(phasePath) && int.TryParse(path.Substring(phasePath.Length), out int phase))
            {
                return (200, Board(r => r.phase == phase));
            }
            if (request.HttpMethod != "POST" || path != "/leaderboard") return (404, new { error = "not found" });
            Row row;
            try { row = JsonSerializer.Deserialize<Row>(new StreamReader(request.InputStream).ReadToEnd()); }
            catch (JsonException) { row = null; }
            if (row == null || row.name == null || row.token == null) return (400, new { error = "not a leaderboard row" });
            if (row.token != Sign(row)) return (403, new { error = "bad token" });
            rows.Add(row);
            return (200, row);
        }
    }

    object Board(Func<Row, bool> which)
    {
        return new { leaderboard = rows.Where(which).OrderByDescending(r => r.enemies_absorbed).ToList() };
    }

    static string Sign(Row row)
    {
        byte[] hash = MD5.HashData(Encoding.ASCII.GetBytes(row.name + row.enemies_absorbed + SigningKey));
        return Convert.ToHexString(hash).ToLowerInvariant();
    }
}
