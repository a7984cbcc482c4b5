// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): the request is sent for real over HTTP with HttpClient.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly HttpRequestMessage message;
        public readonly DownloadHandler downloadHandler = new DownloadHandler();
        public long responseCode;

        UnityWebRequest(HttpMethod method, string uri)
        {
            message = new HttpRequestMessage(method, uri);
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(HttpMethod.Get, uri);
        }

        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            var request = new UnityWebRequest(HttpMethod.Post, uri);
            request.message.Content = new StringContent(postData, Encoding.UTF8, contentType);
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            // TryAddWithoutValidation rejects content headers such as Content-Type and returns
            // false, so they are dropped silently; Unity's SetRequestHeader sets them.
            message.Headers.TryAddWithoutValidation(name, value);
        }

        public AsyncOperation SendWebRequest()
        {
            return new AsyncOperation { task = Send() };
        }

        async Task Send()
        {
            var response = await client.SendAsync(message);
            responseCode = (long)response.StatusCode;
            downloadHandler.text = await response.Content.ReadAsStringAsync();
        }

        public void Dispose()
        {
            message.Dispose();
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }
}
