/*
 * Pairs a wallet public key and a coin public key with a coin type, which is held as MainCoinType
 * and CoinType or read and written as one '@'-joined apiCoinType.
 */
using System;

namespace Zallevan.BaseCores.Commons
{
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
                // A value without '@' makes parts[1] throw.
                var parts = value.Split('@');
                MainCoinType = parts[0];
                CoinType = parts[1];
            }
        }


        public string MainCoinType { get; set; }

        public string CoinType { get; set; }
    }
}
