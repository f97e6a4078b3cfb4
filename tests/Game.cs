// Test support: one started game per test run (the engine is global state), and scene switches as the game makes them.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Game
    {
        static bool booted;

        // Starts the game as the player does: InitScene, the start-up pass, the splash scene, then the first scene.
        public static void Boot()
        {
            if (booted) { Settle(); return; }
            booted = true;
            Example.Scenes.Register();
            Host.Start();
            Assert.True(Host.StepUntil(() => SceneLoaderBase.GetCurrentSceneName() == "main" && !SceneLoaderBase.IsLoadingLevel(), 30f));
        }

        // Lets a transition another test left running finish, and gives time and input back.
        public static void Settle()
        {
            Time.timeScale = 1f;
            Host.MouseUp();
            AudioController.Release(StreamGroup.FX);
            Host.StepUntil(() => !SceneLoaderBase.IsLoadingLevel(), 30f);
        }

        // Switches to a scene built by the test, through the game's own loader, and waits until it is shown.
        public static void SwitchTo(string scene, Action build, TransitionMethod method = TransitionMethod.Default)
        {
            Boot();
            Host.RegisterScene(scene, build);
            SceneLoader.SwitchToScene(scene, method);
            Assert.True(Host.StepUntil(() => SceneLoaderBase.GetCurrentSceneName() == scene && !SceneLoaderBase.IsLoadingLevel(), 30f));
        }

        // A stand-in server on this machine, with the code's host name mapped to it; answer gives the body, or null for 403.
        public static HttpListener LocalServer(string host, Func<HttpListenerRequest, string> answer)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await server.GetContextAsync(); } catch { return; }
                    string body = answer(context.Request);
                    context.Response.StatusCode = body == null ? 403 : 200;
                    byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
            Host.MapHost(host, "http://127.0.0.1:" + port);
            return server;
        }

        public static GameObject Camera()
        {
            var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            cam.transform.position = new Vector3(0, 0, -10);
            return cam;
        }
    }
}
