/*
 * Carries what HttpProvider.Excute needs for one request: URL, POST flag, cookies, parameters,
 * referer and encoding.
 */
using System.Collections.Generic;
using System.Text;

namespace Zallevan.BaseCores.Https
{
	public class HttpRequestParameter
	{
		public HttpRequestParameter()
		{
			// Defaults to UTF-8 unless a caller replaces it.
			Encoding = Encoding.UTF8;
		}

		public bool IsPost { get; set; }

		public string Url { get; set; }

		public HttpCookieType Cookie { get; set; }

		public Encoding Encoding { get; set; }

		public IDictionary<string, string> Parameters { get; set; }

		public string RefererUrl { get; set; }
	}
}
