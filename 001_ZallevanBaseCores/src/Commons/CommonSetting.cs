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


        string _backManagerHost = "https://www.coinhub.example/";

        public string backManagerHost
        {
            get { return _backManagerHost; }
            set { _backManagerHost = value; }
        }
    }
}
