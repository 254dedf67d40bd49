// Stand-in for UnityEngine's WWW and WWWForm: a real HTTP request. The host's setting (ServerHost) points the
// game's server hosts at this machine; without it the request goes to the named host and fails, as offline.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        internal byte[] Encode()
        {
            var parts = new List<string>();
            foreach (var f in _fields) parts.Add(Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? ""));
            return Encoding.UTF8.GetBytes(string.Join("&", parts));
        }
    }

    public class WWW : IDisposable
    {
        // "host:port" that replaces the authority of every request URL (e.g. "127.0.0.1:5080"); null leaves URLs as they are.
        public static string ServerHost;

        readonly Task _request;

        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return _request.IsCompleted; } }

        public WWW(string url, WWWForm form)
        {
            if (ServerHost != null)
            {
                var uri = new Uri(url);
                url = "http://" + ServerHost + uri.PathAndQuery;
            }
            _request = Task.Run(() => Send(url, form));
        }

        void Send(string url, WWWForm form)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 5000;
                if (form != null)
                {
                    byte[] body = form.Encode();
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    using (var s = request.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream())) text = reader.ReadToEnd();
            }
            catch (Exception e)
            {
                error = e.Message;
                text = "";
            }
        }

        public void Dispose() { }
    }
}
