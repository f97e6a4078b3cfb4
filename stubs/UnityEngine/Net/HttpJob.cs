// Part of the plain stand-in of Unity's networking: one GET request to this machine, run on a background task.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class HttpJob
    {
        static readonly HttpClient client = new HttpClient();

        Task task;
        volatile bool done;
        internal bool isDone { get { return done; } }
        internal bool networkError;
        internal long statusCode;
        internal string reason;
        internal string error;
        internal byte[] body = new byte[0];

        // Called on the main loop. A host the host API has not mapped fails at once, as if offline.
        internal HttpJob(string url)
        {
            UnityHost.Host.Write("net", url);
            string target = UnityHost.Host.ResolveUrl(url);
            if (target == null)
            {
                networkError = true;
                error = "Cannot resolve destination host";
                done = true;
                return;
            }
            task = Task.Run(() => Run(target));
            UnityHost.Host.Later(WaitForLocalServer);
        }

        // Frames run faster than real time, so the next frame waits (a while at most) for the
        // local server: the answer is there one frame after the request, as a test expects.
        void WaitForLocalServer()
        {
            task.Wait(TimeSpan.FromSeconds(10));
        }

        async Task Run(string target)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(target))
                {
                    body = await response.Content.ReadAsByteArrayAsync();
                    statusCode = (long)response.StatusCode;
                    reason = response.ReasonPhrase;
                }
            }
            catch (Exception)
            {
                networkError = true;
                error = "Cannot connect to destination host";
            }
            done = true;
        }

        internal bool httpError { get { return statusCode >= 400; } }
        internal string text
        {
            get
            {
                int bom = body.Length >= 3 && body[0] == 0xEF && body[1] == 0xBB && body[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(body, bom, body.Length - bom);
            }
        }
    }
}
