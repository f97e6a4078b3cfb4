// Plain stand-in of Unity's UnityWebRequest: a GET to this machine (through Host.ResolveUrl) run on a background task.
using System;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        readonly UnityWebRequest request;
        internal DownloadHandler(UnityWebRequest request) { this.request = request; }

        public string text { get { return request.job != null && request.job.isDone ? request.job.text : string.Empty; } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        internal HttpJob job;

        UnityWebRequest(string url)
        {
            this.url = url;
            downloadHandler = new DownloadHandler(this);
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

        public DownloadHandler downloadHandler { get; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            job = new HttpJob(url);
            var op = new UnityWebRequestAsyncOperation();
            CompleteWhenDone(op);
            return op;
        }

        // The operation is completed on the main loop, so its completed handlers run there too.
        void CompleteWhenDone(UnityWebRequestAsyncOperation op)
        {
            if (job.isDone) op.Complete();
            else UnityHost.Host.Later(() => CompleteWhenDone(op));
        }

        public bool isDone { get { return job != null && job.isDone; } }
        public bool isNetworkError { get { return isDone && job.networkError; } }
        public bool isHttpError { get { return isDone && !job.networkError && job.httpError; } }
        public long responseCode { get { return isDone ? job.statusCode : 0; } }

        public string error
        {
            get
            {
                if (!isDone) return null;
                if (job.networkError) return job.error;
                return job.httpError ? "HTTP/1.1 " + job.statusCode + " " + job.reason : null;
            }
        }

        /// <summary>
        /// Dispose does nothing in this stub and leaves a started job running, while Unity's
        /// Dispose releases the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}
