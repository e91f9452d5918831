// Stand-in for the engine's web request (UnityEngine.Networking.UnityWebRequest; the engine is not
// available here), over System.Net.Http.HttpClient. SendWebRequest runs the request to completion
// before it returns, so the operation it gives is already done and runs are repeatable; a coroutine
// that yields it goes on in the next frame.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
        }

        static readonly HttpClient s_client = new HttpClient();

        readonly HttpRequestMessage m_request;

        UnityWebRequest(HttpRequestMessage request)
        {
            m_request = request;
            downloadHandler = new DownloadHandler();
        }

        // Sends postData as the body, as is, with the given content type.
        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, uri);
            request.Content = new StringContent(postData, Encoding.UTF8, contentType);
            return new UnityWebRequest(request);
        }

        public DownloadHandler downloadHandler { get; private set; }

        public Result result { get; private set; }

        // Null on success; otherwise what went wrong.
        public string error { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                using (HttpResponseMessage response = s_client.Send(m_request))
                using (var reader = new StreamReader(response.Content.ReadAsStream(), Encoding.UTF8))
                {
                    downloadHandler.text = reader.ReadToEnd();
                    if (response.IsSuccessStatusCode)
                    {
                        result = Result.Success;
                    }
                    else
                    {
                        result = Result.ProtocolError;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (HttpRequestException e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose()
        {
            m_request.Dispose();
        }
    }

    public class DownloadHandler
    {
        // The body of the answer, as text.
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() : base(true)
        {
        }
    }
}
