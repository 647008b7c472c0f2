// Stand-in for Unity's WWW and WWWForm: a real form-urlencoded HTTP POST made with HttpClient,
// which follows the standard proxy setting (http_proxy / HTTP_PROXY, read at request time).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }
    }

    public class WWW : CustomYieldInstruction
    {
        private static int _InFlight;
        private volatile bool _IsDone;

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Interlocked.Increment(ref _InFlight);
            List<KeyValuePair<string, string>> fields = form != null ? new List<KeyValuePair<string, string>>(form.Fields)
                                                                     : new List<KeyValuePair<string, string>>();
            Task.Run(() => Post(fields));
        }

        public string url { get; private set; }
        /// <summary>Null on success; the failure's message, or "code reason" for a non-2xx answer.</summary>
        public string error { get; private set; }
        public string text { get; private set; }
        public override bool keepWaiting { get { return !_IsDone; } }

        /// <summary>For the host's part: requests started and not yet done.</summary>
        public static int InFlight { get { return Volatile.Read(ref _InFlight); } }

        /// <summary>For the host's part: waits (wall clock) until no request is in flight.</summary>
        public static bool WaitForAll(int timeoutMilliseconds)
        {
            return SpinWait.SpinUntil(() => InFlight == 0, timeoutMilliseconds);
        }

        private async Task Post(List<KeyValuePair<string, string>> fields)
        {
            try
            {
                string proxy = Environment.GetEnvironmentVariable("http_proxy");
                if (string.IsNullOrEmpty(proxy)) proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
                HttpClientHandler handler = new HttpClientHandler();
                if (string.IsNullOrEmpty(proxy)) handler.UseProxy = false;
                else { handler.Proxy = new WebProxy(proxy); handler.UseProxy = true; }

                using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) })
                using (HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(fields)))
                {
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                if (text == null) text = "";
            }
            finally
            {
                _IsDone = true;
                Interlocked.Decrement(ref _InFlight);
            }
        }
    }
}
