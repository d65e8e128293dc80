/*
 * Records a transaction id with its related addresses for one coin type, stamped with its creation
 * time; ExchangeAssressInfo collects such records in a list.
 */
using System;
using System.Collections.Generic;
using Zallevan.BaseCores.DataUtils;

namespace Zallevan.BaseCores.Commons
{
    public class ExchangeAssressInfo
    {
        /// <summary>
        /// Starts as an empty list, but the setter accepts any value, including null; the addresses
        /// list below works the same way.
        /// </summary>
        private List<ExchangeAssress> _exchangeAssress = new List<ExchangeAssress>();
        public List<ExchangeAssress> exchangeAssress
        {
            get
            {
                return _exchangeAssress;
            }
            set
            {
                _exchangeAssress = value;
            }
        }
    }
    public class ExchangeAssress
    {
        private List<string> _addresses = new List<string>();

        public ExchangeAssress()
        {
            // Both constructors stamp the time at which the object is built; a later assignment to
            // createTimestamp replaces it.
            createTimestamp = Util.GetTimeStamp();
        }

        public ExchangeAssress(string _apiCoinType)
        {
            createTimestamp = Util.GetTimeStamp();
            // This goes through the splitting setter, so the argument must contain '@'.
            apiCoinType = _apiCoinType;
        }

        public string mainCoinType { get; set; }
        public string coinType { get; set; }

        public string apiCoinType
        {
            get
            {
                return mainCoinType + "@" + coinType;
            }
            set
            {
                // The value needs an '@', or parts[1] throws; mainCoinType and coinType are set from
                // the two parts.
                var parts = value.Split('@');
                mainCoinType = parts[0];
                coinType = parts[1];
            }
        }

        public string txId { get; set; }

        public long createTimestamp { get; set; }

        public List<string> addresses
        {
            get
            {
                return _addresses;
            }
            set
            {
                _addresses = value;
            }
        }
    }
}
