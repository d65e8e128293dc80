/*
 * Contract for executing an HTTP request from a parameter object, with an overload that also takes
 * request headers.
 */
using System.Collections.Generic;

namespace Zallevan.BaseCores.Https
{
    public interface IHttpProvider
    {
        HttpResponseParameter Excute(HttpRequestParameter requestParameter);

        HttpResponseParameter Excute(HttpRequestParameter requestParameter, IDictionary<string, string> requestHeaderParameter);
    }
}
