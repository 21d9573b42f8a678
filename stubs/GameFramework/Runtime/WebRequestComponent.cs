// Stand-in for UnityGameFramework's WebRequestComponent: GET/POST over HttpClient, answered through the EventComponent.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using GameFramework.Event;

namespace UnityGameFramework.Runtime
{
    public sealed class WebRequestComponent : GameFrameworkComponent
    {
        // Process-wide, so ids never repeat across components (the game keys a static dictionary by them).
        private static int s_SerialId = 0;

        private HttpClient m_HttpClient = null;
        private int m_WorkingAgentCount = 0;

        /// <summary>
        /// Requests started whose answer has not been fired yet.
        /// </summary>
        public int WorkingAgentCount
        {
            get
            {
                return Volatile.Read(ref m_WorkingAgentCount);
            }
        }

        private void Awake()
        {
            // The proxy is read once, when the component is made.
            HttpClientHandler handler = new HttpClientHandler();
            string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
            if (string.IsNullOrEmpty(proxy))
            {
                handler.UseProxy = false;
            }
            else
            {
                handler.Proxy = new WebProxy(proxy);
                handler.UseProxy = true;
            }

            // The client keeps HttpClient's default timeout; unlike this stub, the real component
            // has its own Timeout setting, which this stub does not provide.
            m_HttpClient = new HttpClient(handler);
        }

        /// <summary>
        /// GET.
        /// </summary>
        public int AddWebRequest(string webRequestUri)
        {
            return AddWebRequest(webRequestUri, null, null);
        }

        /// <summary>
        /// POST of the raw bytes (GET when postData is null).
        /// </summary>
        public int AddWebRequest(string webRequestUri, byte[] postData)
        {
            return AddWebRequest(webRequestUri, postData, null);
        }

        public int AddWebRequest(string webRequestUri, byte[] postData, object userData)
        {
            int serialId = Interlocked.Increment(ref s_SerialId);
            Interlocked.Increment(ref m_WorkingAgentCount);
            EventComponent eventComponent = GameEntry.GetComponent<EventComponent>();
            // In this stub, each request starts at once on the thread pool, with no limit on how
            // many run together, and no start event is fired. The real component queues requests
            // for its agents and fires WebRequestStartEventArgs as each one begins.
            Task.Run(() => Send(serialId, webRequestUri, postData, userData, eventComponent));
            return serialId;
        }

        private async Task Send(int serialId, string webRequestUri, byte[] postData, object userData, EventComponent eventComponent)
        {
            GameEventArgs answer;
            try
            {
                HttpResponseMessage response;
                if (postData == null)
                {
                    response = await m_HttpClient.GetAsync(webRequestUri);
                }
                else
                {
                    ByteArrayContent content = new ByteArrayContent(postData);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    response = await m_HttpClient.PostAsync(webRequestUri, content);
                }

                using (response)
                {
                    byte[] bytes = await response.Content.ReadAsByteArrayAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        answer = WebRequestSuccessEventArgs.Create(serialId, webRequestUri, bytes, userData);
                    }
                    else
                    {
                        answer = WebRequestFailureEventArgs.Create(serialId, webRequestUri, "HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase, userData);
                    }
                }
            }
            catch (Exception exception)
            {
                answer = WebRequestFailureEventArgs.Create(serialId, webRequestUri, exception.Message, userData);
            }

            eventComponent.Fire(this, answer);
            Interlocked.Decrement(ref m_WorkingAgentCount);
        }
    }
}
