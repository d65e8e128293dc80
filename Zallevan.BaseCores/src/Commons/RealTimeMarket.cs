/*
 * Holds a market code with a list of quotes, each carrying names, open and close prices, a rise
 * value, a close_rmb value and a logo URL, all kept as strings.
 */
using System.Collections.Generic;

namespace Zallevan.BaseCores.Commons
{
    public class RealTimeMarket
    {
        public RealTimeMarket()
        {
            // The list starts empty so callers can add quotes without a null check.
            data = new List<RealMarket>();
        }
        public string code { get; set; }
        public List<RealMarket> data { get; set; }
    }
    public class RealMarket
    {
        public string name { get; set; }
        public string c_name { get; set; }
        public string open { get; set; }
        /// <summary>
        /// Null or empty assignments are ignored, so a blank value from deserialization leaves the
        /// previous value, initially "0"; rise and close_rmb behave the same way.
        /// </summary>
        public string close
        {
            get
            {
                return _close;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    _close = value;
            }
        }
        private string _close = "0";
        public string rise
        {
            get
            {
                return _rise;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    _rise = value;
            }
        }
        private string _rise = "0";
        public string close_rmb
        {
            get
            {
                return _close_rmb;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    _close_rmb = value;
            }
        }
        private string _close_rmb = "0";
        public string logo_url { get; set; }
    }
}
