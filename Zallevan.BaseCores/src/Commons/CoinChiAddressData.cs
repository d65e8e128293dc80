/*
 * Wraps one address of a coin for display. It keeps the coin and main-coin type codes, the owner
 * code, alias and proxy flags, and two UtxoAllData snapshots: one for the coin and one for its
 * main coin. The read-only string and int properties read those snapshots at the time of reading,
 * so they reflect whatever objects are assigned then. While a snapshot is null they fall back to
 * zero-like defaults. apiCoinType is the '@'-joined form of mainCoinType and coinType and can set
 * both at once.
 */
using System.Windows.Forms;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Globals;

namespace Zallevan.BaseCores.Commons
{
    public class CoinChiAddressData
    {
        public string coinType { get; set; }
        public string mainCoinType { get; set; }
        public string apiCoinType
        {
            get
            {
                // When both parts are null this returns "@", since concatenating null yields an
                // empty string.
                return mainCoinType + "@" + coinType;
            }


            set
            {
                // The value needs at least one '@', or parts[1] throws IndexOutOfRangeException,
                // and a null value throws before the split; e.g. "7@12" sets mainCoinType to "7"
                // and coinType to "12".
                var parts = value.Split('@');
                mainCoinType = parts[0];
                coinType = parts[1];
            }
        }
        public string coinName { get; set; }

        public string mainCoinName { get; set; }

        public string address { get; set; }

        public string addressAndOnner { get { return address + "@" + addressOnner; } }

        public long addressIndex { get; set; }

        public string pubkey { get; set; }

        public bool isLastAmount { get; set; }
        /// <summary>
        /// A：APP地址 U：用户地址 M：商户地址 K：客户地址 F:默认地址
        /// </summary>
        public string addressOnner { get; set; }

        public string noteStr
        {
            get
            {
                // Only the exact codes A, U and M get their own labels; every other value,
                // including K, F, null and lower-case letters, gets the label the summary lists
                // for K.
                if (addressOnner == "A") return "APP地址";
                if (addressOnner == "U") return "用户地址";
                if (addressOnner == "M") return "商户地址";
                return "客户地址";
            }
        }
        public string addressInfo { get { return address + "@" + (string.IsNullOrEmpty(alias) ? "----" : alias) + "@" + addressOnner; } }

        /// <summary>
        /// Formats both balances with length argument 8 and joins them with '@', coin part first
        /// and main-coin part second; a null snapshot contributes the "0.00000000" fallback before
        /// formatting.
        /// </summary>
        public string amountInfo { get { return Globals.Methods.GetAmountStrByLength(totalAmount, 8) + " " + coinName + "@" + Globals.Methods.GetAmountStrByLength(maintTotalAmount, 8) + " " + mainCoinName; } }

        public string lockedAmountInfo { get { return Globals.Methods.GetAmountStrByLength(totalLockedAmount, 8) + " " + coinName + "@" + Globals.Methods.GetAmountStrByLength(mainTotalLockedAmount, 8) + " " + mainCoinName; } }
        public int hasAmount
        {
            get
            {
                // Without a snapshot the address counts as having no amount, and Locked,
                // totalAmount and the main-coin variants below fall back in the same way.
                if (chiAddressAmount != null)
                    return chiAddressAmount.hasAmount;
                return 0;
            }
        }
        public string totalAmount { get { if (chiAddressAmount != null) return chiAddressAmount.totalAmount; return "0.00000000"; } }
        public string totalLockedAmount { get { if (chiAddressAmount != null) return chiAddressAmount.frozenTotalAmount; return "0.00000000"; } }

        public string totalAmountStr { get { if (chiAddressAmount != null) return chiAddressAmount.totalAmountStr; return Globals.StaticItems.AmountPreStr; } }
        public int Locked { get { if (chiAddressAmount != null) return chiAddressAmount.frozen; return 0; } }
        public UtxoAllData chiAddressAmount { get; set; }
        public UtxoAllData mainChiAddressAmount { get; set; }
        public string maintTotalAmount { get { if (mainChiAddressAmount != null) return mainChiAddressAmount.totalAmount; return "0.00000000"; } }
        public string mainTotalLockedAmount { get { if (mainChiAddressAmount != null) return mainChiAddressAmount.frozenTotalAmount; return "0.00000000"; } }
        public string mainTotalAmountStr { get { if (mainChiAddressAmount != null) return mainChiAddressAmount.totalAmountStr; return Globals.StaticItems.AmountPreStr; } }
        public int mainLocked { get { if (mainChiAddressAmount != null) return mainChiAddressAmount.frozen; return 0; } }
        public int mainHasAmount
        {
            get
            {
                if (mainChiAddressAmount != null)
                    return mainChiAddressAmount.hasAmount;
                return 0;
            }
        }


        /// <summary>
        /// 代理标识(0:不是代理1:代理)
        /// </summary>
        public int isProxy { get; set; }
        /// <summary>
        /// 是否在代理
        /// </summary>
        public string isProxyAddressStr
        {
            get
            {
                // Only isProxy equal to 1 gives the yes label; 0 and any other value give the no
                // label.
                return isProxy == 1 ? "是" : "否";
            }
        }
        public int oneProxy { get; set; }
        public int mainProxy { get; set; }
        public string mainIsProxyAddressStr
        {
            get
            {
                return mainProxy == 1 ? "是" : "否";
            }
        }

        public string alias { get; set; }
    }
}
