/*
 * Sends one HTTP request described by HttpRequestParameter and returns its status, final URI,
 * cookies and body text as an HttpResponseParameter. Parameters become key=value pairs joined by
 * '&'. GET appends them to the URL, and POST writes the same text as a form body. If the server
 * answers with an error status, the reply is returned as a normal result instead of thrown.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Zallevan.BaseCores.Https
{
	/// <summary>
	/// HTTP请求：GET把参数拼在地址后，POST以表单提交参数；参数值原样写入（调用方自行转义，如密码中的'+'写作%2b）
	/// </summary>
	public static class HttpUtil
	{
		public static HttpResponseParameter Excute(HttpRequestParameter requestParameter)
		{
			// Same request with no extra headers.
			return Excute(requestParameter, null);
		}

		public static HttpResponseParameter Excute(HttpRequestParameter requestParameter, IDictionary<string, string> requestHeaderParameter)
		{
			// The same encoding encodes the POST body and decodes the reply; UTF-8 is used when
			// none is given.
			Encoding encoding = requestParameter.Encoding ?? Encoding.UTF8;
			// Only keys are URL-encoded. For example, {user:"ab", pw:"1%2b2"} gives
			// "user=ab&pw=1%2b2". Null parameters give "", which adds nothing to the URL.
			string query = requestParameter.Parameters == null ? "" : string.Join("&", requestParameter.Parameters.Select(p => WebUtility.UrlEncode(p.Key) + "=" + p.Value));
			string url = requestParameter.Url;
			if (!requestParameter.IsPost && query != "") url += (url.Contains("?") ? "&" : "?") + query;

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = requestParameter.IsPost ? "POST" : "GET";
			// Timeout is 30000 ms, i.e. 30 seconds.
			request.Timeout = 30000;
			if (!string.IsNullOrEmpty(requestParameter.RefererUrl)) request.Referer = requestParameter.RefererUrl;
			// A new container per call means cookies only travel between requests through
			// requestParameter.Cookie.
			request.CookieContainer = new CookieContainer();
			if (requestParameter.Cookie != null)
			{
				if (requestParameter.Cookie.CookieCollection != null) request.CookieContainer.Add(request.RequestUri, requestParameter.Cookie.CookieCollection);
				if (!string.IsNullOrEmpty(requestParameter.Cookie.CookieString)) request.Headers[HttpRequestHeader.Cookie] = requestParameter.Cookie.CookieString;
			}
			// Headers must be set before the request stream is opened below, so this step precedes
			// writing the body.
			if (requestHeaderParameter != null)
				foreach (var header in requestHeaderParameter) request.Headers[header.Key] = header.Value;
			if (requestParameter.IsPost)
			{
				// An empty parameter set still sends a zero-length form body.
				byte[] body = encoding.GetBytes(query);
				request.ContentType = "application/x-www-form-urlencoded";
				using (Stream stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
			}

			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException ex) when (ex.Response != null)
			{
				// A WebException that carries a reply (for example a 404 or 500) is read like a
				// success. Errors without a reply, such as a timeout, propagate to the caller.
				response = (HttpWebResponse)ex.Response;
			}
			using (response)
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
			{
				HttpResponseParameter result = new HttpResponseParameter();
				result.Uri = response.ResponseUri;
				result.StatusCode = response.StatusCode;
				result.Cookie.CookieCollection = response.Cookies;
				// The raw Set-Cookie header, which is null when the server sent none.
				result.Cookie.CookieString = response.Headers[HttpResponseHeader.SetCookie];
				result.Body = reader.ReadToEnd();
				return result;
			}
		}
	}
}
