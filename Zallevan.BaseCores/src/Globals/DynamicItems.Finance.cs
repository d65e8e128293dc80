/*
 * Holds process-wide static state for the collection features. The device identity and
 * user-agreement record are loaded lazily through Methods.Get and saved through Methods.Set, as
 * JSON files named after their type in the default data folder. The remaining permission flags,
 * discounts, energy-pool data, per-coin automatic settings and balances are plain static fields
 * that other code assigns and reads.
 */
using System;
using System.Collections.Generic;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Services;

namespace Zallevan.BaseCores.Globals
{
    /// <summary>
    /// 归集服务用到的共享状态
    /// </summary>
    public partial class DynamicItems
    {
        public static bool GetForceQuit()
        {
            return ForceQuit;
        }

        private static MacDevice macDevice;
        /// <summary>
        /// 本机终端，首次读取时生成deviceGuid并保存
        /// </summary>
        public static MacDevice MacDevice
        {
            get
            {
                // A null field triggers a load of MacDevice.json. When that file is missing or
                // unreadable, a fresh GUID is created and saved at once, so later runs reuse the
                // same id.
                if (macDevice == null) macDevice = Methods.Get<MacDevice>("", "");
                if (macDevice == null)
                {
                    macDevice = new MacDevice { deviceGuid = Guid.NewGuid().ToString() };
                    Methods.Set(macDevice, "", "");
                }
                return macDevice;
            }
        }

        private static UserDealInfo userDealInfo;
        /// <summary>
        /// 用户协议同意情况，赋值即保存
        /// </summary>
        public static UserDealInfo UserDealInfo
        {
            get
            {
                // A missing file yields a default record that stays in memory only and is not
                // written until the setter runs.
                if (userDealInfo == null) userDealInfo = Methods.Get<UserDealInfo>("", "") ?? new UserDealInfo();
                return userDealInfo;
            }
            set
            {
                // Null becomes an empty record so the getter never returns null, and every
                // assignment overwrites the file.
                userDealInfo = value ?? new UserDealInfo();
                Methods.Set(userDealInfo, "", "");
            }
        }

        public static bool CanSumTransLog, CanProxyPay, CanAutoFinance;

        /// <summary>
        /// 归集折扣、授权折扣
        /// </summary>
        public static decimal FinanceDiscount, ApproveDiscount;

        public static ApproveCoinInformation ApproveCoinInformation;

        /// <summary>
        /// 归集能量池
        /// </summary>
        public static TronEnergyPoolDTO ApproveFinancePledge;

        /// <summary>
        /// 能量池是否不足：-1加载中，0充足，1不足
        /// </summary>
        public static int ApproveFinancePledgeShortage = -1;

        /// <summary>
        /// 自动归集币种设置（按apiCoinType）
        /// </summary>
        public static Dictionary<string, AutoCoinSetting> AutoCoinSettings = new Dictionary<string, AutoCoinSetting>();

        public static LargeDataService LargeDataService = new LargeDataService();

        public static Dictionary<string, object> PackageInfo;

        /// <summary>
        /// 审批账户余额
        /// </summary>
        public static TronBalance TronBalance;
    }
}
