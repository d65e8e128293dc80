/*
 * Holds cookies in two forms: a CookieCollection and a string.
 */
using System.Net;

namespace Zallevan.BaseCores.Https
{
	public class HttpCookieType
	{
		public CookieCollection CookieCollection { get; set; }
		public string CookieString { get; set; }
	}
}
