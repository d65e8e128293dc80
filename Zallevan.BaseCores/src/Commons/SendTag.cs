/*
 * Carries a list of send entries, each holding an address, coin types, amount, fee, nonce, a
 * previous transaction hash and position, and net and energy values.
 */
using System.Collections.Generic;

namespace Zallevan.BaseCores.Commons
{
    public class SendTag
    {
        private List<SendBuilder> _sendBuilders;
        public List<SendBuilder> sendBuilders
        {
            // Creates the list on first read, and again after null is assigned, so the getter
            // never returns null.
            get
            {
                if (_sendBuilders == null)
                    _sendBuilders = new List<SendBuilder>();
                return _sendBuilders;
            }
            set
            {
                _sendBuilders = value;
            }
        }
    }
    public class SendBuilder
    {
        public string address { get; set; }
        public string mainCoinType { get; set; }
        public string coinType { get; set; }
        public string amount { get; set; }
        public long prev_position { get; set; }
        public string prev_tx_hash { get; set; }
        public string nonce { get; set; }
        public string fee { get; set; }
        public long net { get; set; }
        public long energy { get; set; }
    }
}
