// Stand-in for Unity's web requests and forms: real HTTP through .NET's HttpClient. The environment variable
// WEBREQUEST_REDIRECT="FROM=TO" sends every request whose address starts with FROM to TO instead, e.g.
// "https://scores.example=http://127.0.0.1:8787" for the score server of stubs/ScoreServer on this machine.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        /// <summary>
        /// Every request gives up after 10 seconds and ends as ConnectionError. Unity's requests
        /// have no timeout unless one is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly HttpRequestMessage request;

        public Result result { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(HttpMethod method, string url, HttpContent content)
        {
            string[] redirect = Environment.GetEnvironmentVariable("WEBREQUEST_REDIRECT")?.Split('=', 2);
            if (redirect?.Length == 2 && url.StartsWith(redirect[0]))
                url = redirect[1] + url.Substring(redirect[0].Length);
            request = new HttpRequestMessage(method, url) { Content = content };
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(HttpMethod.Get, uri, null);

        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new UnityWebRequest(HttpMethod.Post, uri, new FormUrlEncodedContent(formData.fields));

        public void Dispose() => request.Dispose();

        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation(Task.Run(Send));

        async Task Send()
        {
            try
            {
                using HttpResponseMessage response = await client.SendAsync(request);
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                result = Result.ConnectionError;
            }
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly Task sending;
        internal UnityWebRequestAsyncOperation(Task sending) => this.sending = sending;
        public override bool isDone => sending.IsCompleted;
    }
}
