using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

// The game's classes keep their state in statics, as in Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// J1, the start up to the login request: GameStart sets the hosts from GAME_SERVER_URL, the managers and
// plugins come up, the login window opens and login_get goes to that server.
public class StartTests
{
    [Fact]
    public void StartOpensTheLoginWindowAndSendsLoginGetToTheSetServer()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        var requests = new List<string>();
        server.BeginGetContext(Answer, null);
        void Answer(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try { ctx = server.EndGetContext(ar); } catch (Exception) { return; }
            lock (requests) requests.Add(WebUtility.UrlDecode(ctx.Request.Url.Query));
            byte[] body = Encoding.UTF8.GetBytes("{\"res_header\":{\"err_code\":0}}");
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
            server.BeginGetContext(Answer, null);
        }

        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/?");
        try
        {
            // a fresh player: no tables or listeners left by other tests.
            Engine.Reset();
            MsgManager.UnInit();
            DataManager.UnInit();
            GameStart game_start = new GameObject("GameStart").AddComponent<GameStart>();
            game_start.m_base_font = Resources.Load<Font>("font/base");
            Assert.True(Engine.RunUntil(() => { lock (requests) return requests.Count > 0; }, 10f));

            Assert.Contains("command=login_get", requests[0]);
            Assert.Equal("http://127.0.0.1:" + port + "/?", Const.s_x_request_url);
            GameObject login = Engine.Roots.Single(go => go.name == "Login" + WindowManager.s_name_suffix);
            Assert.True(login.activeSelf);
            Assert.False(string.IsNullOrEmpty(new TransContainer(login.transform)["loading_lb"].text));
        }
        finally
        {
            Manager.ManagerUnInit();
            Engine.Reset();
            server.Stop();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        }
    }
}
