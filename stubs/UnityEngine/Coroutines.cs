// Stand-in for Unity's yield instructions, Coroutine and WWW: what the scripts yield. Engine.cs
// resumes them.
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double resumeAt;
        internal int frame;
        internal bool endOfFrame, done;
    }

    /// <summary>A real HTTP GET; text and error wait for its answer.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<string> request;

        public WWW(string url)
        {
            request = Get(url);
        }

        static async Task<string> Get(string url)
        {
            using (HttpResponseMessage response = await client.GetAsync(url))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
        }

        public string text
        {
            get { return error == null ? request.Result : ""; }
        }

        /// <summary>
        /// Blocks until the request ends; Unity's WWW does not block, and yielding it waits for the
        /// download.
        /// </summary>
        public string error
        {
            get
            {
                try
                {
                    request.Wait();
                    return null;
                }
                catch (System.AggregateException e)
                {
                    return e.InnerException.Message;
                }
            }
        }
    }
}
