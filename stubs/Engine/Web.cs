// Stand-in for Unity's web requests (UnityWebRequest, WWW, WWWForm) and asset bundles. Requests
// are real HTTP calls, but the environment variable GAME_SERVER (e.g. http://127.0.0.1:5080)
// replaces the scheme, host and port of every URL the game names, so nothing leaves this machine;
// with it unset every request fails at once as a network error. A frame waits for the requests in
// flight, so a reply comes one frame after the request on simulated time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<Task> pending = new List<Task>();

        readonly string url, method;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        HttpContent content;
        UnityWebRequestAsyncOperation operation;

        public UnityWebRequest(string url) : this(url, "GET") { }
        UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");
        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new UnityWebRequest(uri, "POST") { content = new FormUrlEncodedContent(formData.fields) };

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isDone => operation != null && operation.isDone;
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public void SetRequestHeader(string name, string value) => headers[name] = value ?? "";

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            operation = new UnityWebRequestAsyncOperation();
            Uri target = Local(url);
            if (target == null)
            {
                Fail("Cannot resolve destination host");
                return operation;
            }
            var message = new HttpRequestMessage(new HttpMethod(method), target) { Content = content };
            foreach (var h in headers) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
            Track(Task.Run(async () =>
            {
                try
                {
                    using HttpResponseMessage reply = await client.SendAsync(message);
                    responseCode = (long)reply.StatusCode;
                    downloadHandler.data = await reply.Content.ReadAsByteArrayAsync();
                    if (isHttpError) error = "HTTP/1.1 " + responseCode;
                    operation.isDone = true;
                }
                catch (Exception e) { Fail(e.Message); }
            }));
            return operation;
        }

        void Fail(string message)
        {
            isNetworkError = true;
            error = message;
            operation.isDone = true;
        }

        public void Dispose() { }

        /// <summary>The URL with GAME_SERVER's scheme, host and port; null when it is unset.</summary>
        static Uri Local(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out Uri u)) return null;
            var s = new Uri(server);
            return new UriBuilder(u) { Scheme = s.Scheme, Host = s.Host, Port = s.Port }.Uri;
        }

        static void Track(Task task)
        {
            lock (pending) pending.Add(task);
        }

        /// <summary>Waits for the requests in flight (the host calls it once a frame).</summary>
        internal static void Settle()
        {
            Task[] tasks;
            lock (pending)
            {
                tasks = pending.ToArray();
                pending.Clear();
            }
            if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(40));
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    }

    /// <summary>A GET request that starts when made; done from the frame after it, as the host's
    /// frame waits for it.</summary>
    public class WWW : IDisposable
    {
        readonly int startFrame = Engine.Host.frame;
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public bool isDone => request.isDone && Engine.Host.frame > startFrame;
        public string error => isDone ? request.error : null;
        public byte[] bytes => request.downloadHandler.data;
        public int bytesDownloaded => isDone ? bytes.Length : 0;
        public void Dispose() { }
    }

    /// <summary>A level bundle in the stand-in's own plain format: a text file, one scene path a line.</summary>
    public class AssetBundle : Object
    {
        string[] scenes;
        public static AssetBundle LoadFromFile(string path) =>
            File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path), scenes = File.ReadAllLines(path).Where(l => l.Trim().Length > 0).ToArray() } : null;
        public string[] GetAllScenePaths() => scenes;
    }
}
