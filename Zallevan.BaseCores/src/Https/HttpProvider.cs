/*
 * Sends HTTP requests in two ways. The instance and static Excute overloads hand the request
 * straight to HttpUtil, so both kinds of caller get the same result. HttpPostRaw instead builds
 * its own HttpWebRequest, writes a UTF-8 JSON body and reads the whole response as UTF-8 text. The
 * three-argument HttpPostRaw passes null headers to the four-argument one.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Zallevan.BaseCores.Https
{
	public class HttpProvider : IHttpProvider
	{
		public HttpResponseParameter Excute(HttpRequestParameter requestParameter)
		{
			return HttpUtil.Excute(requestParameter);
		}

		public HttpResponseParameter Excute(HttpRequestParameter requestParameter, IDictionary<string, string> requestHeaderParameter)
		{
			return HttpUtil.Excute(requestParameter, requestHeaderParameter);
		}

		public static HttpResponseParameter HttpExcute(HttpRequestParameter requestParameter)
		{
			return HttpUtil.Excute(requestParameter);
		}

		public static HttpResponseParameter HttpExcute(HttpRequestParameter requestParameter, IDictionary<string, string> requestHeaderParameter)
		{
			return HttpUtil.Excute(requestParameter, requestHeaderParameter);
		}

		/// <summary>
		/// Sends body as JSON (not for GET) with the given headers and method; returns the response text.
		/// </summary>
		public static string HttpPostRaw(string url, string body, IDictionary<string, string> headers, string method)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = method;
			// Timeout is in milliseconds, so each blocking call waits at most 30 seconds.
			request.Timeout = 30000;
			request.ContentType = "application/json;charset=UTF-8";
			if (headers != null)
				foreach (var header in headers) request.Headers[header.Key] = header.Value;
			// GET sends no body, since HttpWebRequest rejects a request stream for GET; a null
			// body is written as empty.
			if (method != "GET")
			{
				byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
				using (Stream stream = request.GetRequestStream()) stream.Write(bytes, 0, bytes.Length);
			}
			// GetResponse throws a WebException on error status codes, so callers get an exception
			// instead of the error text.
			using (WebResponse response = request.GetResponse())
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
				return reader.ReadToEnd();
		}

		public static string HttpPostRaw(string url, string body, string method)
		{
			return HttpPostRaw(url, body, null, method);
		}
	}
}
