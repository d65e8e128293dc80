using System.Collections.Generic;

namespace Zallevan.BaseCores.Https
{
	/// <summary>
	/// Instance methods implement IHttpProvider; the static pair makes the same HttpUtil calls
	/// without needing an instance.
	/// </summary>
	public class HttpProvider : IHttpProvider
	{
		public HttpResponseParameter Excute(HttpRequestParameter requestParameter)
		{
			return HttpUtil.Excute(requestParameter);
		}

		/// <summary>
		/// Passes caller-supplied request headers along to HttpUtil.
		/// </summary>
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
	}
}
