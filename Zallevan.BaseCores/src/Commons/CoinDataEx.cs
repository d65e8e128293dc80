/*
 * Bundles a CoinData with a request id and a Guid string.
 */
namespace Zallevan.BaseCores.Commons
{
    public class CoinDataEx
    {
        public CoinData OpCoinData { set; get; }

        public int RequestId { get; set; }
        public string Guid{ get; set; }
    }
}
