// Stand-in for the game's own servers (user register, ranking, receipt verification): one small HTTP server on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace GameServers
{
    public class GameServer
    {
        readonly HttpListener _listener = new HttpListener();
        readonly Dictionary<string, string> _users = new Dictionary<string, string>();
        readonly Dictionary<string, Dictionary<string, long>> _boards = new Dictionary<string, Dictionary<string, long>>();

        public int Port { get; private set; }

        // Starts on a free port; UnityEngine.WWW.ServerHost = "127.0.0.1:" + Port points the game at it.
        public static GameServer Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var server = new GameServer { Port = ((IPEndPoint)probe.LocalEndpoint).Port };
            probe.Stop();
            server._listener.Prefixes.Add("http://127.0.0.1:" + server.Port + "/");
            server._listener.Start();
            server._listener.BeginGetContext(server.OnRequest, null);
            return server;
        }

        // The name registered for a uuid, or null.
        public string UserName(string uuid)
        {
            lock (_users) return _users.TryGetValue(uuid ?? "", out string name) ? name : null;
        }

        void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext context;
            try { context = _listener.EndGetContext(ar); _listener.BeginGetContext(OnRequest, null); }
            catch (Exception) { return; }
            Dictionary<string, string> form;
            using (var reader = new StreamReader(context.Request.InputStream))
                form = reader.ReadToEnd().Split('&').Select(p => p.Split('=')).Where(p => p.Length == 2)
                    .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1].Replace('+', ' ')));
            string answer = Answer(context.Request.Url.AbsolutePath, form);
            context.Response.StatusCode = answer == null ? 404 : 200;
            byte[] body = Encoding.UTF8.GetBytes(answer ?? "");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        string Answer(string path, Dictionary<string, string> form)
        {
            string value(string key) => form.TryGetValue(key, out string v) ? v : "";
            switch (path)
            {
                case "/users/register":
                    lock (_users) _users[value("uuid")] = value("username");
                    return "{\"result\":1}";
                case "/ranking/add":
                    lock (_boards)
                    {
                        if (!_boards.TryGetValue(value("leaderboard"), out var board)) _boards[value("leaderboard")] = board = new Dictionary<string, long>();
                        long.TryParse(value("score"), out long score);
                        string user = value("userid");
                        if (!board.TryGetValue(user, out long best) || score > best) board[user] = best = score;
                        return "{\"Ranking\":" + board.Values.Count(s => s > best) + "}";
                    }
                case "/iap/google":
                case "/iap/apple":
                    return "{\"result\":0}";
            }
            return null;
        }
    }
}
