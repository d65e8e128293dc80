/*
 * Stores the endpoint strings that the rest of the program reads. Each setting pairs a private
 * field, which holds a built-in default, with a property that reads or replaces it. No setting is
 * derived from another, so assigning them in any order gives the same result.
 */
namespace Zallevan.BaseCores.Commons
{
    /// <summary>
    /// Endpoint settings. Defaults hold until a setter replaces them, and setters store any value,
    /// null included, without checks or trimming.
    /// </summary>
    public class CommonSetting
    {
        string _centerUrl = "https://admin-api.coinhub.example/api/website/valid/ ";

        public string centerUrl
        {
            get { return _centerUrl; }
            set { _centerUrl = value; }
        }

        /// <summary>
        /// centerTUrl and baseTUrl default to http, while centerUrl and baseUrl default to https.
        /// </summary>
        string _centerTUrl = "http://adminapi.coinhubapi.example/api/website/valid/";

        public string centerTUrl
        {
            get { return _centerTUrl; }
            set { _centerTUrl = value; }
        }

        string _baseUrl = "https://admin-api.coinhub.example/api/";

        public string baseUrl
        {
            get { return _baseUrl; }
            set { _baseUrl = value; }
        }

        string _baseTUrl = "http://adminapi.coinhubapi.example/api/";

        public string baseTUrl
        {
            get { return _baseTUrl; }
            set { _baseTUrl = value; }
        }

        string _backManagerTHost = "https://www.coinhub.example/";

        public string backManagerTHost
        {
            get { return _backManagerTHost; }
            set { _backManagerTHost = value; }
        }


        /// <summary>
        /// Starts with the same default as backManagerTHost, so the two differ only once one is
        /// set.
        /// </summary>
        string _backManagerHost = "https://www.coinhub.example/";

        public string backManagerHost
        {
            get { return _backManagerHost; }
            set { _backManagerHost = value; }
        }

        string _apiHostUrl = "https://admin-api.coinhub.example/api/";

        public string apiHostUrl
        {
            get { return _apiHostUrl; }
            set { _apiHostUrl = value; }
        }

        /// <summary>
        /// This default is the baseUrl default with "core/" added, but it is stored separately, so
        /// changing baseUrl leaves coreUrl unchanged.
        /// </summary>
        string _coreUrl = "https://admin-api.coinhub.example/api/core/";

        public string coreUrl
        {
            get { return _coreUrl; }
            set { _coreUrl = value; }
        }

        /// <summary>
        /// Unlike the other defaults, this one is a full endpoint path rather than a base ending in
        /// '/'.
        /// </summary>
        string _marketUrl = "http://www.qkljw.com/app/Kline/get_currency_data";

        public string marketUrl
        {
            get { return _marketUrl; }
            set { _marketUrl = value; }
        }
    }
}
