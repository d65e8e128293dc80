using System;

namespace Zallevan.BaseCores.Commons
{
    /// <summary>
    /// Key data for one coin. apiCoinType is not stored; it is rebuilt as MainCoinType@CoinType.
    /// </summary>
    public class FailedRootData
    {
        public string WalletPubKey { get; set; }

        public string CoinPubKey { get; set; }

        public string apiCoinType
        {
            get
            {
                return MainCoinType + "@" + CoinType;
            }
            set
            {
                // A value without '@' makes x[1] throw.
                var x = value.Split('@');
                MainCoinType = x[0];
                CoinType = x[1];
            }
        }


        public string MainCoinType { get; set; }

        public string CoinType { get; set; }
    }
}
