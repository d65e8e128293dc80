/*
 * Holds what Excute returns: URI, status code, cookies and body text; Cookie starts non-null.
 */
using System;
using System.Net;

namespace Zallevan.BaseCores.Https
{
	public class HttpResponseParameter
	{
		public HttpResponseParameter()
		{
			Cookie = new HttpCookieType();
		}

		public Uri Uri { get; set; }

		public HttpStatusCode StatusCode { get; set; }

		public HttpCookieType Cookie { get; set; }

		public string Body { get; set; }
	}
}
