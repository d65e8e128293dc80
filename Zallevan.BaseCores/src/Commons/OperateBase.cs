/*
 * Holds boolean query and init switches, once for the whole object in OperateBase and once per
 * coin in the CoinOperate entries of NeedOpCoin. Both constructors turn on the six query switches
 * for address, apply, amount, proxy, proxy address and trans log. Every init switch starts false.
 * CoinOperate has no finance switches, so finance settings exist only on OperateBase.
 */
using System.Collections.Generic;

namespace Zallevan.BaseCores.Commons
{
    public class OperateBase
    {
        public OperateBase()
        {
            needQueryAddress = true;
            needQueryApply = true;
            needQueryAmount = true;
            needQueryProxy = true;
            needQueryProxyAddr = true;
            needQueryTransLog = true;
        }

        public bool needQueryAddress { get; set; }

        public bool needQueryApply { get; set; }

        public bool needQueryAmount { get; set; }

        public bool needQueryProxy { get; set; }

        public bool needQueryProxyAddr { get; set; }

        public bool needQueryTransLog { get; set; }

        /// <summary>
        /// Not set in the constructor, so unlike the other query switches it starts false.
        /// </summary>
        public bool needQueryFinance { get; set; }

        //InitOperate ============

        public bool needInitAddress { get; set; }

        public bool needInitApply { get; set; }

        public bool needInitFinance { get; set; }

        public bool needInitAmount { get; set; }

        public bool needInitProxy { get; set; }


        public bool needInitProxyAddr { get; set; }

        public bool needInitTransLog { get; set; }

        /// <summary>
        /// Created together with the object, so it can be read without a null check; as a public
        /// field it can still be replaced. Keys are strings this code does not constrain, and
        /// Dictionary.Add with an existing key throws.
        /// </summary>
        public Dictionary<string, CoinOperate> NeedOpCoin = new Dictionary<string, CoinOperate>();

    }

    public class CoinOperate
    {
        public CoinOperate()
        {
            needQueryAddress = true;
            needQueryApply = true;
            needQueryAmount = true;
            needQueryProxy = true;
            needQueryProxyAddr = true;
            needQueryTransLog = true;
        }


        public bool needQueryAddress { get; set; }

        public bool needQueryApply { get; set; }

        public bool needQueryAmount { get; set; }

        public bool needQueryProxy { get; set; }

        public bool needQueryProxyAddr { get; set; }

        public bool needQueryTransLog { get; set; }


        //InitOperate ============

        public bool needInitAddress { get; set; }

        public bool needInitApply { get; set; }

        public bool needInitAmount { get; set; }

        public bool needInitProxy { get; set; }


        public bool needInitProxyAddr { get; set; }

        public bool needInitTransLog { get; set; }
    }
}
