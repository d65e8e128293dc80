/*
 * Holds fixed integer codes for coin groups: five consecutive values from 10000 to 10004, and
 * UNKNOWN at 20000.
 */
namespace Zallevan.BaseCores.Commons
{
    public static class CoinGroupBase
    {
        public const int BTC = 10000;
        public const int ETH = 10001;
        public const int USDT = 10002;
        public const int XRP = 10003;
        public const int EOS = 10004;
        public const int UNKNOWN = 20000;
    }
}
