// Stand-in for the engine's script API: WWW, a real HTTP GET in the background (the machine's proxy setting applies).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's WWW, this one has only isDone, error and text, and no Dispose.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        string _text = "", _error;

        public WWW(string url) { task = Fetch(url); }

        async Task Fetch(string url)
        {
            try
            {
                using (var response = await client.GetAsync(url).ConfigureAwait(false))
                {
                    _text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { _error = e.Message; }
        }

        public bool isDone => task.IsCompleted;
        public string error => isDone ? _error : null;
        public string text => isDone ? _text : "";
    }
}
