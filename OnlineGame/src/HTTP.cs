/*
 * Sends a query-string GET request and hands either the response body or an error text to a
 * callback, on the thread that started the request. Post builds the URL and begins the request.
 * RequestStreamCallback finishes it on a worker thread and records any failure in _status.
 * ExtractResponse then runs through the captured SynchronizationContext and calls the callback.
 * The callback and status belong to the instance, so a second Post on the same object before the
 * first completes replaces the callback.
 */
using System;
using System.Net;
using System.Threading;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;

namespace OnlineGame
{
	public class HTTP
	{
        private postCallback _postCallback;
        private SynchronizationContext _syncContext = null;
        private string _status;

        public delegate void postCallback(string response);
        public void Post(string url, string[] keys, string[] values, postCallback callback)
        {
            _postCallback = callback;
            _syncContext = SynchronizationContext.Current;

            string parameters = "";

            // Pairs are joined as key=value with '&', so keys {a,b} and values {1,2} give a=1&b=2.
            // Null or mismatched arrays leave the query empty.
            if (keys != null && values != null && keys.Length == values.Length)
            {
                for (uint i = 0; i < keys.Length; i++)
                {
                    if (i != 0)
                        parameters += "&";
                    parameters += keys[i] + "=" + values[i];
                }
            }

            HttpWebRequest req = WebRequest.Create(new Uri(url + "?" + parameters, UriKind.Absolute)) as HttpWebRequest;
            req.Method = "GET";
            req.BeginGetResponse(new AsyncCallback(RequestStreamCallback), req);
        }

        private void RequestStreamCallback(IAsyncResult ar)
        {
            HttpWebRequest request = ar.AsyncState as HttpWebRequest;

            WebResponse httpResponse = null;

            try
            {
                httpResponse = request.EndGetResponse(ar);
            }
            catch (WebException e)
            {
                _status = e.Status.ToString();
            }
            catch (System.Security.SecurityException e)
            {
                _status = e.Message;
                if (_status == "" && e.InnerException != null)
                    _status = e.InnerException.Message;
            }

            _syncContext.Post(new SendOrPostCallback(ExtractResponse), httpResponse);
        }

        private void ExtractResponse(object state)
        {
            HttpWebResponse response = state as HttpWebResponse;

            // A missing or non-OK response passes the stored status text instead of a body.
            if (response != null && response.StatusCode == HttpStatusCode.OK)
                _postCallback(new StreamReader(response.GetResponseStream()).ReadToEnd());
            else
                _postCallback(_status);
        }
    }
}
