// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through the BCL's HttpClient, a GET
// for WWW(url) and a form POST for WWW(url, form). A coroutine that yields a WWW waits until it is
// done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class WWW
    {
        private static readonly HttpClient _client = new HttpClient();
        private readonly Task _request;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            bytes = new byte[0];
            _request = Send(url, form);
        }

        public bool isDone
        {
            get { return _request.IsCompleted; }
        }

        /// <summary>
        /// Null on success, the failure's text otherwise.
        /// </summary>
        public string error { get; private set; }

        public byte[] bytes { get; private set; }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        private async Task Send(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await _client.GetAsync(url)
                    : await _client.PostAsync(url, new FormUrlEncodedContent(form.Fields));
                bytes = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
