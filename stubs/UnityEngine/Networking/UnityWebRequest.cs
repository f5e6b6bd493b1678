// Stand-in for UnityEngine.Networking.UnityWebRequest (the engine's HTTP request): the request is
// handed on to System.Net.Http.HttpClient.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        // Decodes URL text: '+' is a space and %XX is a byte; the bytes are read in the encoding.
        public static string UnEscapeURL(string s, Encoding e)
        {
            if (string.IsNullOrEmpty(s))
                return s;

            var bytes = new List<byte>(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '+')
                {
                    bytes.Add((byte)' ');
                }
                else if (c == '%' && i + 2 < s.Length && IsHex(s[i + 1]) && IsHex(s[i + 2]))
                {
                    bytes.Add((byte)((HexValue(s[i + 1]) << 4) | HexValue(s[i + 2])));
                    i += 2;
                }
                else
                {
                    bytes.AddRange(e.GetBytes(c.ToString()));
                }
            }
            return e.GetString(bytes.ToArray());
        }

        private static bool IsHex(char c) => (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');

        private static int HexValue(char c) => c <= '9' ? c - '0' : (c | 0x20) - 'a' + 10;

        private static readonly System.Net.Http.HttpClient HttpClient = new System.Net.Http.HttpClient();
        private readonly System.Threading.CancellationTokenSource abortSource = new System.Threading.CancellationTokenSource();

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        public string url { get; set; }

        public string method { get; set; }

        public Result result { get; private set; }

        public string error { get; private set; }

        public long responseCode { get; private set; }

        public bool isDone { get; private set; }

        // The body of the response, once done.
        internal byte[] downloadedData;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");

        // Sends the request through HttpClient on a pool thread; the operation completes on the main
        // thread.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Calling this a second time starts another request in this stub, unlike the engine,
            // which throws an InvalidOperationException for a request that has already been sent.
            var operation = new UnityWebRequestAsyncOperation(this);
            result = Result.InProgress;
            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    using var request = new System.Net.Http.HttpRequestMessage(new System.Net.Http.HttpMethod(method), url);
                    using var response = await HttpClient.SendAsync(request, abortSource.Token).ConfigureAwait(false);
                    responseCode = (long)response.StatusCode;
                    downloadedData = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                    {
                        result = Result.Success;
                    }
                    else
                    {
                        result = Result.ProtocolError;
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
                catch (System.OperationCanceledException)
                {
                    result = Result.ConnectionError;
                    error = "Request aborted";
                }
                catch (System.Exception exception)
                {
                    result = Result.ConnectionError;
                    error = exception.Message;
                }
                isDone = true;
                operation.CompleteOnMainThread();
            });
            return operation;
        }

        public void Abort() => abortSource.Cancel();

        public void Dispose() => abortSource.Dispose();
    }
}
