// Plain stand-in of Unity's WWW: a GET to this machine (through Host.ResolveUrl), waited on by `yield return www`.
using System;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpJob job;

        public WWW(string url) { job = new HttpJob(url); }

        public override bool keepWaiting { get { return !job.isDone; } }

        public string text { get { return job.isDone ? job.text : string.Empty; } }

        public string error
        {
            get
            {
                if (!job.isDone) return null;
                if (job.networkError) return job.error;
                return job.httpError ? job.statusCode + " " + job.reason : null;
            }
        }

        public void Dispose() { }

        // Like Unity: UTF-8 bytes, space as '+', reserved and non-printable bytes as lower-case %xx.
        public static string EscapeURL(string s)
        {
            const string reserved = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b == ' ') sb.Append('+');
                else if (b < 32 || b > 126 || reserved.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }
    }
}
