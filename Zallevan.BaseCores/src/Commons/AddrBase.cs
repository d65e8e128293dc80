/*
 * Pairs an address with BigDecimal values for end token fee and current amount.
 */
using Deveel.Math;

namespace Zallevan.BaseCores.Commons
{
    public class AddrBase
    {
        public string address { set; get; }
        public BigDecimal endTokenFee { get; set; }
        public BigDecimal currentAmount { set; get; }
    }
}
