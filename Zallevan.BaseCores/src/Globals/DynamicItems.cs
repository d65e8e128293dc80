/*
 * Keeps application-wide state in static members: service objects created on first use, cached
 * settings, and user, merchant, wallet and contract data. Most getters load their value through
 * Methods.Get on first read and fall back to a new empty object. Most setters store the value,
 * often write a copy back through Methods.Set, and raise AfterItemValueChanged with a
 * PublicItemType tag that names the member that changed. Contract data drives several other
 * members: ContractDatas rebuilds ContractDataDictionary, updates gas limit and decimals on
 * CurrentWallet coins, and resets AllSupportTokens and AllSupportCoinData. GetCoinAddressData then
 * reads AllSupportCoinData for coin names.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.DeEncrypt;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Interfaces;
using Zallevan.BaseCores.Services;

namespace Zallevan.BaseCores.Globals
{
    public partial class DynamicItems
    {
        /// <summary>
        /// Signature for change callbacks: each receives the new value and a PublicItemType tag.
        /// The invocations in this class ignore the returned EventHandler.
        /// </summary>
        public delegate EventHandler AfterItemChanged(object newItem, PublicItemType itemType);
        /// <summary>
        /// Same shape as AfterItemChanged, but the object passed is the old value.
        /// </summary>
        public delegate EventHandler BeforeItemChanged(object oldItem, PublicItemType itemType);
        /// <summary>
        /// These are public multicast delegate fields, not events, so any code can add handlers
        /// with += and can also replace or clear the whole list.
        /// </summary>
        public static BeforeItemChanged BeforeItemValueChanged;
        /// <summary>
        /// Setters in this class raise this with a PublicItemType tag. They call it with ?. so
        /// nothing happens when no handler is attached.
        /// </summary>
        public static AfterItemChanged AfterItemValueChanged;
        /// <summary>
        /// Only the CurrentUserSupportCoin setter raises this, with the CurrentUserSupportCoin tag.
        /// It is kept apart from AfterItemValueChanged.
        /// </summary>
        public static AfterItemChanged CurrentUserCoinValueChanged;

        /// <summary>
        /// 操作业务类
        /// </summary>
        public static OperateBase WalletOperateBase = new OperateBase();

        /// <summary>
        /// Created on the first read of ManagerService and reused after that. The Logger property
        /// also reads it, so reading Logger first still creates it.
        /// </summary>
        private static ManagerService managerService;
        /// <summary>
        /// 封装业务类
        /// </summary>
        public static ManagerService ManagerService { get { if (managerService == null) managerService = new ManagerService(); return managerService; } }

        private static FirstInitService firstInitService;
        /// <summary>
        /// 封装骨架首次初始化数据
        /// </summary>
        public static FirstInitService FirstInitService
        {
            get
            {
                // Created on first read only; later reads return the same instance.
                if (firstInitService == null) firstInitService = new FirstInitService();
                return firstInitService;
            }
        }

        private static ServiceCharge serviceCharge;
        /// <summary>
        /// 线上业务手续费
        /// </summary>
        public static ServiceCharge ServiceCharge
        {
            get
            {
                // Loaded from DataFactoryPath only while the field is null. If storage has
                // nothing, a new empty ServiceCharge is used.
                if (serviceCharge == null) serviceCharge = Methods.Get<ServiceCharge>("", StaticItems.DataFactoryPath);
                if (serviceCharge == null) serviceCharge = new ServiceCharge();
                // Null entries are removed on every read. FindAll builds a new list each time, so
                // a list reference kept from an earlier read is no longer the one stored on the
                // object. Example: [a, null, b] becomes a new list [a, b].
                serviceCharge.CoinChargeData = serviceCharge.CoinChargeData.FindAll(p => p != null);
                return serviceCharge;
            }
            set
            {
                // Stores the value first. If CoinChargeData has not been built yet, its getter
                // then builds from this new value, and the loop below overwrites those keys with
                // the same entries.
                serviceCharge = value;
                serviceCharge.CoinChargeData = serviceCharge.CoinChargeData.FindAll(p => p != null);
                // Merges each entry into CoinChargeData by apiCoinType, and a later entry replaces
                // an earlier one with the same key. Keys already in the dictionary that are absent
                // from the new list are kept. Example: the dictionary holds A and B and the new
                // list has A' only, so the result is A' and B.
                serviceCharge.CoinChargeData.ForEach(p =>
                {
                    if (CoinChargeData.ContainsKey(p.apiCoinType))
                        CoinChargeData[p.apiCoinType] = p;
                    else
                    {
                        // An exception from Add, such as a null apiCoinType key, is swallowed and
                        // that entry is skipped.
                        try
                        {
                            CoinChargeData.Add(p.apiCoinType, p);
                        }
                        catch
                        { }
                    }
                });
                // Persists the filtered object, because value and serviceCharge are the same
                // reference at this point.
                Methods.Set<ServiceCharge>(value, "", StaticItems.DataFactoryPath);
            }
        }
        private static Dictionary<string, CoinCharge> coinChargeData;
        /// <summary>
        /// 线上费率字典
        /// </summary>
        public static Dictionary<string, CoinCharge> CoinChargeData
        {
            get
            {
                // Built once from ServiceCharge. Here the first entry for an apiCoinType wins,
                // which is the opposite of the ServiceCharge setter, where the last one wins.
                if (coinChargeData == null)
                {
                    coinChargeData = new Dictionary<string, CoinCharge>();
                    ServiceCharge.CoinChargeData.ForEach(p =>
                    {
                        if (!coinChargeData.ContainsKey(p.apiCoinType)) coinChargeData.Add(p.apiCoinType, p);
                    });
                }
                return coinChargeData;
            }
            set
            {
                // Replaces the dictionary only. Nothing is persisted, and
                // ServiceCharge.CoinChargeData is left unchanged.
                coinChargeData = value;
            }
        }

        private static VerifyService verifyService;
        /// <summary>
        /// 数据操作服务类
        /// </summary>
        public static VerifyService VerifyService { get { if (verifyService == null) verifyService = new VerifyService(); return verifyService; } }

        /// <summary>
        /// 记录业务日志
        /// </summary>
        private static log4net.ILog logger;
        /// <summary>
        /// 记录业务日志
        /// </summary>
        public static log4net.ILog Logger { get { if (logger == null) logger = ManagerService.logger; return logger; } }

        private static ClassTableBase classTableBase;
        /// <summary>
        /// 类名表
        /// </summary>
        public static ClassTableBase ClassTableBase { get { if (classTableBase == null)classTableBase = new ClassTableBase(); return classTableBase; } }

        private static bool forceQuit = false;
        /// <summary>
        /// SDK强制退出
        /// </summary>
        public static bool ForceQuit { get { return forceQuit; } set { if (forceQuit != value) { forceQuit = value; if (forceQuit) AfterItemValueChanged?.Invoke(value, PublicItemType.ForceQuit); } } }

        /// <summary>
        /// 使用的是真实的硬件钱包
        /// </summary>
        public static bool UseRealHardWare = false;

        private static BaseLog baseLog;
        /// <summary>
        /// 基础版记录
        /// </summary>
        public static BaseLog BaseLog
        {
            get
            {
                // Read from WalletDataPath under the name "BaseLog". A missing file gives a new
                // empty BaseLog that is not saved until the setter runs.
                if (baseLog == null) baseLog = Methods.Get<BaseLog>("BaseLog", StaticItems.WalletDataPath);
                if (baseLog == null) baseLog = new BaseLog();
                return baseLog;
            }
            set
            {
                baseLog = value;
                // Assigning null stores and saves a new empty BaseLog instead of null.
                if (baseLog == null) baseLog = new BaseLog();
                Methods.Set<BaseLog>(baseLog, "BaseLog", StaticItems.WalletDataPath);
            }
        }

        private static Dictionary<string, RspRefBlock> rspRefBlockDictionary;
        private static RspRefBlockInfo rspRefBlockInfo;
        /// <summary>
        /// 链上最新高度
        /// </summary>
        public static Dictionary<string, RspRefBlock> RspRefBlockDictionary
        {
            get
            {
                // The dictionary is built once, from RspRefBlockInfo loaded with empty name and
                // path arguments. The first entry per apiCoinType wins. Later changes made to the
                // returned dictionary are not saved until the setter is called.
                if (rspRefBlockDictionary == null)
                {
                    rspRefBlockDictionary = new Dictionary<string, RspRefBlock>();
                    if (rspRefBlockInfo == null) rspRefBlockInfo = Methods.Get<RspRefBlockInfo>("", "");
                    if (rspRefBlockInfo == null) rspRefBlockInfo = new RspRefBlockInfo();
                    rspRefBlockInfo.refBlockData.ForEach(p =>
                    {
                        if (!rspRefBlockDictionary.ContainsKey(p.apiCoinType)) rspRefBlockDictionary.Add(p.apiCoinType, p);
                    });
                }
                return rspRefBlockDictionary;
            }
            set
            {
                // Null becomes an empty dictionary. The values are then flattened into a new
                // RspRefBlockInfo, which replaces the cached one and is saved, so assigning null
                // persists an empty list.
                rspRefBlockDictionary = value;
                if (rspRefBlockDictionary == null) rspRefBlockDictionary = new Dictionary<string, RspRefBlock>();
                RspRefBlockInfo temp = new RspRefBlockInfo();
                foreach (var item in rspRefBlockDictionary)
                {
                    temp.refBlockData.Add(item.Value);
                }
                rspRefBlockInfo = temp;
                Methods.Set<RspRefBlockInfo>(rspRefBlockInfo, "", "");

            }
        }

        private static SqliteDbService sqliteDbService;
        /// <summary>
        /// 数据库服务操作
        /// </summary>
        public static SqliteDbService SqliteDbService
        {
            get
            {
                // One SqliteDbService, created on first read. The ContractDatas setter also uses
                // it to insert coin data.
                if (sqliteDbService == null) sqliteDbService = new SqliteDbService();
                return sqliteDbService;
            }
        }

        private static LatestLoginUser latestLoginUser;

        /// <summary>
        /// 最新登录用户
        /// </summary>
        public static LatestLoginUser LatestLoginUser
        {
            get
            {
                if (latestLoginUser == null)
                {
                    // Starts from a new LatestLoginUser and takes only userBaseData from the
                    // stored copy. That data is copied into a fresh UserBaseData with CtoDParser
                    // and its password is blanked. Any other stored fields are not carried over.
                    latestLoginUser = new LatestLoginUser();
                    LatestLoginUser getData = Methods.Get<LatestLoginUser>("LatestLoginUser", StaticItems.DataFactoryPath);
                    if (getData != null)
                    {
                        if (getData.userBaseData != null)
                        {
                            UserBaseData userBaseData = new UserBaseData();
                            userBaseData = Methods.CtoDParser(getData.userBaseData, userBaseData);
                            userBaseData.password = "";
                            latestLoginUser.userBaseData = userBaseData;
                        }
                    }
                }
                return latestLoginUser;
            }
            set
            {
                // The given object is kept in memory as it is. A null value is replaced by a new
                // empty object.
                latestLoginUser = value;
                if (latestLoginUser == null) latestLoginUser = new LatestLoginUser();
                // What is saved is a new object that holds only a CtoDParser copy of userBaseData,
                // so other fields of the value are not written.
                LatestLoginUser temp = new LatestLoginUser();
                if (latestLoginUser.userBaseData != null) temp.userBaseData = Methods.CtoDParser(latestLoginUser.userBaseData, new UserBaseData());
                Methods.Set<LatestLoginUser>(temp, "LatestLoginUser", StaticItems.DataFactoryPath);
            }
        }

        private static UserBaseInfo userBaseInfo;
        /// <summary>
        /// 全局记录的登录账户
        /// </summary>
        public static UserBaseInfo UserBaseInfo
        {
            get
            {
                if (userBaseInfo == null)
                {
                    // Each stored account is copied into a new UserBaseData with its password set
                    // to "", so the in-memory list never carries a stored password.
                    userBaseInfo = new UserBaseInfo();
                    UserBaseInfo getData = Methods.Get<UserBaseInfo>("UserBaseInfo", StaticItems.DataFactoryPath);
                    if (getData != null)
                    {
                        getData.userBaseData.ForEach(p =>
                        {
                            UserBaseData getUserBaseData = new UserBaseData();
                            getUserBaseData = Methods.CtoDParser(p, getUserBaseData);
                            getUserBaseData.password = "";
                            userBaseInfo.userBaseData.Add(getUserBaseData);
                        });
                    }
                }
                return userBaseInfo;
            }
            set
            {
                // The object passed in stays in memory unchanged. Only the copies built below go
                // to storage.
                userBaseInfo = value;
                if (userBaseInfo == null) userBaseInfo = new UserBaseInfo();
                UserBaseInfo userBaseInfoTemp = new UserBaseInfo();
                userBaseInfo.userBaseData.ForEach(p =>
                {
                    // Each account is copied with CtoDParser and its password blanked before being
                    // added to the saved list.
                    UserBaseData getUserBaseData = new UserBaseData();
                    getUserBaseData = Methods.CtoDParser(p, getUserBaseData);
                    getUserBaseData.password = "";
                    BaseAes.Encrypt(p.password, StaticItems.LoginSolt);
                    userBaseInfoTemp.userBaseData.Add(getUserBaseData);
                });
                Methods.Set<UserBaseInfo>(userBaseInfoTemp, "UserBaseInfo", StaticItems.DataFactoryPath);
            }
        }

        /// <summary>
        /// 正在登录用户
        /// </summary>
        public static UserBaseData LoginingUser { get; set; }

        /// <summary>
        /// 当前登录使用的账户
        /// </summary>
        public static UserBaseData CurrentUser { get; set; }

        private static LanguageInfo languageInfo;
        private static Dictionary<string, BaseLanguage> languageDictionary;
        /// <summary>
        /// 语言字典
        /// </summary>
        public static Dictionary<string, BaseLanguage> LangeuageDictionary
        {
            get
            {
                if (languageDictionary == null)
                {
                    // Built once. Language data comes from ProgramPath, and on a first run with no
                    // stored data a default LanguageInfo(true) is created and written straight
                    // away.
                    languageDictionary = new Dictionary<string, BaseLanguage>();
                    if (languageInfo == null) languageInfo = Methods.Get<LanguageInfo>("", StaticItems.ProgramPath);
                    if (languageInfo == null)
                    {
                        languageInfo = new LanguageInfo(true);
                        Methods.Set<LanguageInfo>(languageInfo, "", StaticItems.ProgramPath);
                    }
                    languageInfo.languageData.ForEach(p =>
                    {
                        // Add throws ArgumentException if two entries share a baseName, so each
                        // baseName in the stored data must be unique.
                        languageDictionary.Add(p.baseName, p);
                    });
                }
                return languageDictionary;
            }
            set
            {
                // A null value keeps the current dictionary. Either way the dictionary is
                // flattened into a new LanguageInfo, saved, and announced; the event payload is
                // value, so it is null in that case.
                if (value != null) languageDictionary = value;

                languageInfo = new LanguageInfo();
                foreach (var item in languageDictionary)
                    languageInfo.languageData.Add(item.Value);
                Methods.Set<LanguageInfo>(languageInfo, "", StaticItems.ProgramPath);
                AfterItemValueChanged?.Invoke(value, PublicItemType.LangeuageDictionary);
            }
        }

        private static RspGetUserInfoFeild managerUserInfo;
        /// <summary>
        /// 当前商户信息
        /// </summary>
        public static RspGetUserInfoFeild ManagerUserInfo
        {
            get
            {
                // Loaded from MerchantDataPath on first read. A missing file yields a new empty
                // object.
                if (managerUserInfo == null)
                {
                    managerUserInfo = Methods.Get<RspGetUserInfoFeild>("", StaticItems.MerchantDataPath);
                }
                if (managerUserInfo == null)
                {
                    managerUserInfo = new RspGetUserInfoFeild();
                }
                return managerUserInfo;
            }
            set
            {
                // A value is accepted only when its merchantId equals CurrentUser.merchantId, so
                // CurrentUser must be set before assigning. Example: CurrentUser.merchantId 5 and
                // value.merchantId 7 means the value is dropped with no save and no event.
                if (value != null && value.merchantId == CurrentUser.merchantId)
                {
                    managerUserInfo = value;
                    // Listeners are notified before the value is written to MerchantDataPath.
                    AfterItemValueChanged?.Invoke(value, PublicItemType.ManagerUserInfo);
                    Methods.Set<RspGetUserInfoFeild>(managerUserInfo, "", StaticItems.MerchantDataPath);
                }
            }
        }

        /// <summary>
        /// 钱包事务接口
        /// </summary>
        private static IHardWareWalletService hardWareWalletService;
        /// <summary>
        /// 钱包事务接口
        /// </summary>
        public static IHardWareWalletService HardWareWalletService
        {
            get
            {
                if (hardWareWalletService == null)
                {
                    // Resolved through VerfiyHardWare.GetZallevanSerial on first read. Assigning
                    // null through the setter makes the next read resolve it again.
                    hardWareWalletService = VerfiyHardWare.GetZallevanSerial();
                }
                return hardWareWalletService;
            }
            set
            {
                hardWareWalletService = value;
            }
        }

        /// <summary>
        /// Starts at OperateUI.WalletControl.
        /// </summary>
        private static OperateUI currentAliveUI = OperateUI.WalletControl;
        /// <summary>
        /// 当前存活的窗口
        /// </summary>
        public static OperateUI CurrentAliveUI
        {
            get
            {
                return currentAliveUI;
            }
            set
            {
                // Assigning the current value again raises no event.
                if (currentAliveUI != value)
                {
                    currentAliveUI = value;
                    AfterItemValueChanged?.Invoke(value, PublicItemType.CurrentAliveUI);
                }
            }
        }

        private static CoinWallet currentWallet;
        /// <summary>
        /// 当前钱包
        /// </summary>
        public static CoinWallet CurrentWallet
        {
            get
            {
                if (currentWallet == null)
                {
                    // Loaded with empty name and path arguments. If nothing is stored the field
                    // stays null and the next read tries again.
                    currentWallet = Methods.Get<CoinWallet>("", "");
                    // Reading ContractDatas here may load contract data and rebuild
                    // ContractDataDictionary. Its getter never returns null, so only currentWallet
                    // decides whether the loop runs.
                    if (ContractDatas != null && currentWallet != null)
                    {
                        currentWallet.CoinDatas.ForEach(sp =>
                        {
                            // Matches each coin to a contract by ApiCoinType and copies gasLimit
                            // and decimals. An empty decimals string becomes 0, and "18" becomes
                            // 18. Coins with no matching contract keep their values.
                            ContractData findData = ContractDatas.ContractDataList.Find(ss => ss.apiCoinType == sp.ApiCoinType);
                            if (findData != null)
                            {
                                sp.GasLimit = findData.gasLimit;
                                sp.Decimals = string.IsNullOrEmpty(findData.decimals) ? 0 : Convert.ToInt32(findData.decimals);
                            }
                        });
                    }
                }
                return currentWallet;
            }
            // The assignment, save and notifications below always run, whether or not the wallet
            // changed.
            set
            {
                currentWallet = value;

                Methods.Set<CoinWallet>(value, "", "");
                // Both notifications carry the same wallet object under different tags, so
                // listeners of either tag are told. Null is saved and sent like any other value.
                AfterItemValueChanged?.Invoke(value, PublicItemType.CurrentWallet);
                AfterItemValueChanged?.Invoke(value, PublicItemType.LeadNewCurrentWallet);
            }
        }

        /// <summary>
        /// 是否是官方钱包
        /// </summary>
        public static bool IsZallevanWallet { get; set; }

        private static MerChantDataBase merChantDataBase;
        /// <summary>
        /// 商户数据库
        /// </summary>
        public static MerChantDataBase MerChantDataBase
        {
            get
            {
                if (merChantDataBase == null)
                {
                    // Loaded from DataFactoryPath. On the way into memory each merchant's ip is
                    // decrypted with BuSettingSolt, and ctoken, stoken, mainpassword and apikey
                    // are cleared.
                    MerChantDataBase getData = Methods.Get<MerChantDataBase>("", StaticItems.DataFactoryPath);
                    if (getData != null)
                    {
                        getData.merchantData.ForEach(p =>
                        {
                            p.ip = BaseAes.Decrypt(p.ip, StaticItems.BuSettingSolt);
                            p.ctoken = "";
                            p.stoken = "";
                            p.mainpassword = "";
                            p.apikey = "";
                        });
                        merChantDataBase = getData;
                    }
                }
                // If storage has nothing, a new empty MerChantDataBase is used.
                if (merChantDataBase == null) merChantDataBase = new MerChantDataBase();
                return merChantDataBase;
            }
            set
            {
                // A null value keeps the current data, which is then saved again.
                if (value != null) merChantDataBase = value;
                MerChantDataBase merChantDataBaseTemp = new MerChantDataBase();
                // The entries are copied with CtoDParser first, so encrypting ip below changes
                // only the saved copies, and the in-memory entries keep their plain ip.
                merChantDataBase.merchantData.ForEach(p =>
                {
                    merChantDataBaseTemp.merchantData.Add(Methods.CtoDParser(p, new MerchantInfo()));
                });
                merChantDataBaseTemp.merchantData.ForEach(p =>
                {
                    // The saved copy has ip encrypted with BuSettingSolt and every secret field
                    // blank. The getter reverses the ip step on load.
                    p.ip = BaseAes.Encrypt(p.ip, StaticItems.BuSettingSolt);
                    p.ctoken = "";
                    p.stoken = "";
                    p.mainpassword = "";
                    p.apikey = "";
                });
                Methods.Set<MerChantDataBase>(merChantDataBaseTemp, "", StaticItems.DataFactoryPath);
            }
        }

        private static Dictionary<long, RspUserDetailsFeild> managerUserDetails;
        /// <summary>
        /// 商户账户详细信息
        /// </summary>
        public static Dictionary<long, RspUserDetailsFeild> ManagerUserDetails
        {
            get
            {
                // Kept in memory only and never persisted. A null left by the setter is replaced
                // by an empty dictionary on the next read.
                if (managerUserDetails == null) managerUserDetails = new Dictionary<long, RspUserDetailsFeild>();
                return managerUserDetails;
            }
            set
            {
                managerUserDetails = value;
                // The event fires for every assignment, null included.
                AfterItemValueChanged?.Invoke(value, PublicItemType.ManagerUserDetails);
            }
        }

        private static List<RspQueryPermission> basePermissions;
        /// <summary>
        /// 商户账户权限列表
        /// </summary>
        public static List<RspQueryPermission> BasePermissions
        {
            get
            {
                if (basePermissions == null)
                {
                    // Memory only. The setter below announces even a null list.
                    basePermissions = new List<RspQueryPermission>();
                }
                return basePermissions;
            }
            set
            {
                basePermissions = value;
                AfterItemValueChanged?.Invoke(value, PublicItemType.BasePermissions);
            }
        }

        private static RspGetWalletBaseData managerWalletBaseInformation;
        /// <summary>
        /// 商户钱包列表
        /// </summary>
        public static RspGetWalletBaseData ManagerWalletBaseInfomation
        {
            get
            {
                // Loaded from MerchantDataPath, with an empty object as the fallback.
                if (managerWalletBaseInformation == null) managerWalletBaseInformation = Methods.Get<RspGetWalletBaseData>("", StaticItems.MerchantDataPath);
                if (managerWalletBaseInformation == null) managerWalletBaseInformation = new RspGetWalletBaseData();
                return managerWalletBaseInformation;
            }
            set
            {
                // Null assignments are ignored. An accepted value is announced first and then
                // written to MerchantDataPath.
                if (value != null)
                {
                    managerWalletBaseInformation = value;
                    AfterItemValueChanged?.Invoke(value, PublicItemType.ManagerWalletBaseInfomation);
                    Methods.Set<RspGetWalletBaseData>(managerWalletBaseInformation, "", StaticItems.MerchantDataPath);
                }
            }
        }

        private static List<RspQueryWalletBalanceFeild> managerWalletBalance;
        /// <summary>
        /// 商户钱包余额
        /// </summary>
        public static List<RspQueryWalletBalanceFeild> ManagerWalletBalace
        {
            get
            {
                // Balances are kept in memory only. A null from the setter is turned into an empty
                // list on the next read.
                if (managerWalletBalance == null) managerWalletBalance = new List<RspQueryWalletBalanceFeild>();
                return managerWalletBalance;
            }
            set
            {
                managerWalletBalance = value;
                AfterItemValueChanged?.Invoke(value, PublicItemType.ManagerWalletBalace);
            }
        }

        private static WalletDetailsInfo managerWalletInformation;

        /// <summary>
        /// 商户钱包信息
        /// </summary>
        public static WalletDetailsInfo ManagerWalletInfomation
        {
            get
            {
                // Memory only. The setter ignores null, so once a value is set this property
                // cannot be set back to null.
                if (managerWalletInformation == null)
                    managerWalletInformation = new WalletDetailsInfo();
                return managerWalletInformation;
            }
            set
            {
                if (value != null)
                {
                    managerWalletInformation = value;
                    AfterItemValueChanged?.Invoke(value, PublicItemType.ManagerWalletInfomation);
                }
            }
        }

        public static Dictionary<string, CoinLimit> CurrentUserSupportCoin
        {
            // The backing field starts non-null. This check only matters after the setter has
            // stored null.
            get { if (currentUserSupportCoin == null)
                    currentUserSupportCoin = new Dictionary<string, CoinLimit>();
                return currentUserSupportCoin; }
            // Raises CurrentUserCoinValueChanged, not AfterItemValueChanged, with the new
            // dictionary and the CurrentUserSupportCoin tag. Nothing is persisted.
            set { currentUserSupportCoin = value;CurrentUserCoinValueChanged(currentUserSupportCoin,
                    PublicItemType.CurrentUserSupportCoin);
            }
        }

        private static Dictionary<string, CoinLimit> currentUserSupportCoin = new Dictionary<string, CoinLimit>();

        private static Dictionary<string, long> checkDictionary = new Dictionary<string, long>();

        /// <summary>
        /// Plain accessor with no notification or persistence. A null assigned here is returned as
        /// null.
        /// </summary>
        public static Dictionary<string, long> CheckDictionary
        {
            get { return checkDictionary;}
            set { checkDictionary = value; }
        }

        /// <summary>
        /// 主合约信息
        /// </summary>
        public static Dictionary<string, ContractData> ContractDataDictionary = new Dictionary<string, ContractData>();
        private static ContractDatas contractDatas;
        /// <summary>
        /// 线上主合约数据对象
        /// </summary>
        public static ContractDatas ContractDatas
        {
            get
            {
                // Rebuilds ContractDataDictionary whenever contract data is loaded. Once this
                // getter has run, the field is non-null, so storage is not read again until the
                // setter stores null.
                if (contractDatas == null)
                {
                    contractDatas = Methods.Get<ContractDatas>("", StaticItems.MerchantDataPath);
                    ContractDataDictionary = new Dictionary<string, ContractData>();
                    if (contractDatas != null && contractDatas.ContractDataList != null)
                    {
                        // Entries whose error is not 0 are removed, and this replaces the list on
                        // the object. Example: ETH (error 0), ETH (error 0), BTC (error 3) leaves
                        // two ETH entries, and the dictionary holds the first one.
                        contractDatas.ContractDataList = contractDatas.ContractDataList
                            .FindAll(p => p.error == 0);
                        contractDatas.ContractDataList.ForEach(p =>
                        {
                            if (!ContractDataDictionary.ContainsKey(p.apiCoinType))
                            {
                                ContractDataDictionary.Add(p.apiCoinType, p);
                            }
                        });
                    }
                }
                // An empty ContractDatas is returned when nothing is stored, and
                // ContractDataDictionary then stays empty.
                if (contractDatas == null) contractDatas = new ContractDatas();
                return contractDatas;
            }
            set
            {
                // The order of the steps matters. The field is set before CurrentWallet is read,
                // so if the wallet getter loads from storage, it already applies the new
                // contracts.
                contractDatas = value;
                ContractDataDictionary = new Dictionary<string, ContractData>();
                if (contractDatas != null && contractDatas.ContractDataList != null)
                {
                    contractDatas.ContractDataList = contractDatas.ContractDataList
                        .FindAll(p => p.error == 0);
                }
                // The first contract per apiCoinType goes into the rebuilt dictionary, as in the
                // getter.
                if (contractDatas != null && contractDatas.ContractDataList != null) contractDatas.ContractDataList.ForEach(p =>
                {
                    if (!ContractDataDictionary.ContainsKey(p.apiCoinType))
                    {
                        ContractDataDictionary.Add(p.apiCoinType, p);
                    }
                });
                if (contractDatas != null && CurrentWallet != null)
                {
                    // Copies gasLimit and decimals from the new contracts onto matching wallet
                    // coins. An empty decimals string becomes 0.
                    CurrentWallet.CoinDatas.ForEach(sp =>
                    {
                        ContractData findData = contractDatas.ContractDataList.Find(ss => ss.apiCoinType == sp.ApiCoinType);
                        if (findData != null)
                        {
                            sp.GasLimit = findData.gasLimit;
                            sp.Decimals = string.IsNullOrEmpty(findData.decimals) ? 0 : Convert.ToInt32(findData.decimals);
                        }
                    });
                }
                // Both lists are cleared so that they are rebuilt from the new contract list.
                // Reading AllSupportCoinData on the next line rebuilds it straight away, and the
                // rebuilt list is inserted into SQLite in one transaction.
                AllSupportTokens = null;
                AllSupportCoinData = null;
                // If null was assigned, this rebuild reads ContractDatas while the field is null,
                // so its getter reloads the stored copy, and that copy is what gets saved below.
                SqliteDbService.InsertDataByTransaction<CoinData>(AllSupportCoinData);
                // Runs after the coin lists are rebuilt, and is followed by saving to
                // MerchantDataPath and notifying listeners with the ContractDatas tag.
                Methods.InitWalletCoinContract();
                Methods.Set<ContractDatas>(contractDatas, "", StaticItems.MerchantDataPath);
                AfterItemValueChanged?.Invoke(contractDatas, PublicItemType.ContractDatas);
            }
        }

        private static Dictionary<string, Dictionary<string, CoinLockedDetail>> lockedDictionary;
        /// <summary>
        /// 币种锁定状态集合
        /// </summary>
        public static Dictionary<string, Dictionary<string, CoinLockedDetail>> LockedDictionary
        {
            get
            {
                // Memory only; assigning null through the setter also ends up as an empty
                // dictionary.
                if (lockedDictionary == null) lockedDictionary = new Dictionary<string, Dictionary<string, CoinLockedDetail>>();
                return lockedDictionary;
            }
            set
            {
                lockedDictionary = value;
                if (lockedDictionary == null) lockedDictionary = new Dictionary<string, Dictionary<string, CoinLockedDetail>>();
            }
        }

        private static List<CoinData> allSupportTokens;
        /// <summary>
        /// 当前支持的合约币种
        /// </summary>
        public static List<CoinData> AllSupportTokens
        {
            get
            {
                // Built once from contracts whose tokenStatus is 1. Only the first contract per
                // apiCoinType is used, and its symbol fills both name arguments. It stays cached
                // until set to null, as the ContractDatas setter does.
                if (allSupportTokens == null)
                {
                    List<CoinData> allTokens = new List<CoinData>();
                    List<ContractData> contracts = ContractDatas.ContractDataList.FindAll(p => p.tokenStatus == 1);
                    contracts.ForEach(p =>
                    {
                        if (allTokens.Find(s => s.ApiCoinType == p.apiCoinType) == null)
                        {
                            allTokens.Add(new CoinData(true, true, p.symbol, p.apiCoinType, p.symbol, ""));
                        }
                    });
                    allSupportTokens = allTokens;
                }
                return allSupportTokens;
            }
            set
            {
                allSupportTokens = value;
            }
        }

        private static List<CoinData> allSupportCoinData;

        /// <summary>
        /// 当前支持的所有币种
        /// </summary>
        public static List<CoinData> AllSupportCoinData
        {
            get
            {
                if (allSupportCoinData == null)
                {
                    // Starts from CoinBase.GetNewCoinDatas(false). A coin is marked Used only when
                    // a contract with tokenStatus 0 has the same ApiCoinType. Example: coins A and
                    // B with a main contract for A gives A.Used true and B.Used false.
                    List<CoinData> allCoinData = CoinBase.GetNewCoinDatas(false);
                    List<ContractData> mainContracts = ContractDatas.ContractDataList.FindAll(p => p.tokenStatus == 0);
                    allCoinData.ForEach(p =>
                    {
                        if (mainContracts.Find(s => s.apiCoinType == p.ApiCoinType) == null)
                            p.Used = false;
                        else
                            p.Used = true;
                    });

                    // Builds token entries the same way as AllSupportTokens, but as separate
                    // objects, and appends them after the base coins. Tokens are not checked
                    // against the base list, so an ApiCoinType can appear twice.
                    List<CoinData> allTokens = new List<CoinData>();
                    List<ContractData> contracts = ContractDatas.ContractDataList.FindAll(p => p.tokenStatus == 1);
                    contracts.ForEach(p =>
                    {
                        if (allTokens.Find(s => s.ApiCoinType == p.apiCoinType) == null)
                        {
                            allTokens.Add(new CoinData(true, true, p.symbol, p.apiCoinType, p.symbol, ""));
                        }
                    });
                    allCoinData.AddRange(allTokens);
                    allSupportCoinData = allCoinData;
                }
                return allSupportCoinData;
            }
            set
            {
                allSupportCoinData = value;
            }
        }

        public static Dictionary<string, CoinChiAddressData> GetCoinAddressData(string apiCoinType, string coinPubKey)
        {
            // The main coin type repeats the first '@' segment. Example: "A@B" gives "A@A".
            string[] apiCoinTypeArray = apiCoinType.Split('@');
            string mainApiCoinType = apiCoinTypeArray[0] + "@" + apiCoinTypeArray[0];
            // An empty or null public key returns a new empty dictionary, and nothing is cached.
            if (string.IsNullOrEmpty(coinPubKey))
                return new Dictionary<string, CoinChiAddressData>();
            else
            {
                // Results are cached under apiCoinType@coinPubKey. Callers get the cached
                // dictionary itself, so changing it changes later results.
                string addressDataKey = apiCoinType + "@" + coinPubKey;
                if (AddressDataDictionary.ContainsKey(addressDataKey))
                {
                    return AddressDataDictionary[addressDataKey];
                }
                else
                {
                    Dictionary<string, CoinChiAddressData> addressDatas = new Dictionary<string, CoinChiAddressData>();
                    // For the EOS coin group no address is derived, and an empty dictionary is
                    // cached for that key.
                    if (Methods.GetCoinGroup(apiCoinType) != CoinGroupBase.EOS)
                    {
                        // Derives a child key with index 10001 from the given key, then its
                        // address. The single entry is keyed by that address and records the same
                        // index.
                        string coinPubSubPKey = CoinBase.GetPubSubPubKeyByPPubKey(coinPubKey, 10001, apiCoinType);
                        string coinAddress = CoinBase.GetAddressByPubKey(coinPubSubPKey, apiCoinType);
                        var thisCoinData = AllSupportCoinData.Find(p => p.ApiCoinType == apiCoinType);
                        var mainCoinData = AllSupportCoinData.Find(p => p.ApiCoinType == mainApiCoinType);
                        // A coin missing from AllSupportCoinData gets "----" as its coin name or
                        // main coin name.
                        addressDatas.Add(
                            coinAddress,
                            new CoinChiAddressData
                            {
                                apiCoinType = apiCoinType,
                                address = coinAddress,
                                pubkey = coinPubSubPKey,
                                addressOnner = "M",
                                addressIndex = 10001,
                                coinName = thisCoinData==null?"----": thisCoinData.CoinName,
                                mainCoinName = mainCoinData == null ? "----" : mainCoinData.CoinName,
                                alias = "主地址"
                            });
                    }
                    AddressDataDictionary.Add(addressDataKey, addressDatas);
                    return addressDatas;
                }

            }
        }

        private static Dictionary<string, Dictionary<string, CoinChiAddressData>> addressDataDictionary;
        public static Dictionary<string, Dictionary<string, CoinChiAddressData>> AddressDataDictionary
        {
            get
            {
                // Holds the GetCoinAddressData cache. Assigning null clears it, and the next read
                // creates a new empty dictionary.
                if (addressDataDictionary == null) addressDataDictionary = new Dictionary<string, Dictionary<string, CoinChiAddressData>>();
                return addressDataDictionary;
            }
            set
            {
                addressDataDictionary = value;
            }
        }
        private static Dictionary<string, string> worryAddressDic;
        /// <summary>
        /// 地址状态警告字典
        /// </summary>
        public static Dictionary<string, string> WorryAddressDictionary
        {
            get
            {
                // Get-only and created on first read, kept in memory only; callers add to and
                // remove from the returned dictionary.
                if (worryAddressDic == null) worryAddressDic = new Dictionary<string, string>();
                return worryAddressDic;
            }
        }

        private static RealTimeMarket realTimeMarket;
        /// <summary>
        /// 业务需要使用的数据
        /// </summary>
        public static RealTimeMarket RealTimeMarket
        {
            get
            {
                // Loaded from DataFactoryPath, with an empty RealTimeMarket as the fallback.
                if (realTimeMarket == null) realTimeMarket = Methods.Get<RealTimeMarket>("", StaticItems.DataFactoryPath);
                if (realTimeMarket == null) realTimeMarket = new RealTimeMarket();
                return realTimeMarket;
            }
            set
            {
                // Values that are null or have null data are ignored. An accepted value is
                // announced and then saved.
                if (value != null && value.data != null)
                {
                    realTimeMarket = value;
                    AfterItemValueChanged?.Invoke(value, PublicItemType.RealTimeMarket);
                    Methods.Set<RealTimeMarket>(realTimeMarket, "", StaticItems.DataFactoryPath);
                }
            }
        }
        private static List<SecretFreeTrade> secretFreeTradeDatas;
        /// <summary>
        /// 我的免密交易数据
        /// </summary>
        public static List<SecretFreeTrade> SecretFreeTradeDatas
        {
            get
            {
                // Memory only; the setter stores any value, including null, which the next read
                // turns into an empty list.
                if (secretFreeTradeDatas == null) secretFreeTradeDatas = new List<SecretFreeTrade>();
                return secretFreeTradeDatas;
            }
            set
            {
                secretFreeTradeDatas = value;
            }
        }

        private static Dictionary<int, FinanceRechargeOperateInfo> rechargeOperateDictionary;
        /// <summary>
        /// 充值时的操作信息
        /// </summary>
        public static Dictionary<int, FinanceRechargeOperateInfo> RechargeOperateDictionary
        {
            get
            {
                // Created empty on first read when nothing has been assigned.
                if (rechargeOperateDictionary == null) rechargeOperateDictionary = new Dictionary<int, FinanceRechargeOperateInfo>();
                return rechargeOperateDictionary;
            }
            set
            {
                rechargeOperateDictionary = value;
                // A non-null assignment sets NeedRefreshFinanceOperate and raises the event with a
                // null payload, so listeners must read the property. Assigning null raises nothing
                // and leaves the flag unchanged.
                if (rechargeOperateDictionary != null)
                {
                    NeedRefreshFinanceOperate = true;
                    AfterItemValueChanged?.Invoke(null, PublicItemType.RechargeOperateDictionary);
                }
            }
        }

        private static Dictionary<int, FinanceRechargeOperateInfo> financeOperateDictionary;
        /// <summary>
        /// 财务操作信息
        /// </summary>
        public static Dictionary<int, FinanceRechargeOperateInfo> FinanceOperateDictionary {
            get {
                // Same pattern as RechargeOperateDictionary, and it sets the same
                // NeedRefreshFinanceOperate flag.
                if (financeOperateDictionary == null) financeOperateDictionary = new Dictionary<int, FinanceRechargeOperateInfo>();
                return financeOperateDictionary; }
            set
            {
                financeOperateDictionary = value;
                if (financeOperateDictionary != null)
                {
                    NeedRefreshFinanceOperate = true;
                    AfterItemValueChanged?.Invoke(null, PublicItemType.FinanceOperateDictionary);
                }
            }
        }

        private static Dictionary<int, EosException> eosExceptionDictionary;
        /// <summary>
        /// EOS异常信息字典
        /// </summary>
        public static Dictionary<int, EosException> EosExceptionDictionary
        {
            get
            {
                // Filled from Methods.GetEosExceptionDictionary. If that returns null, the next
                // read calls it again.
                if (eosExceptionDictionary == null)
                    eosExceptionDictionary = Methods.GetEosExceptionDictionary();
                return eosExceptionDictionary;
            }
        }

        private static CoreService coreService;
        /// <summary>
        /// 骨干业务服务
        /// </summary>
        public static CoreService CoreService
        {
            get
            {
                // Created on first read and reused after that.
                if (coreService == null) coreService = new CoreService();
                return coreService;
            }
        }

        private Dictionary<string, FailedRootData> failedRootDictionary = new Dictionary<string, FailedRootData>();

        /// <summary>
        /// 失败的根证书信息
        /// ApiCoinType：BlockRoot
        /// </summary>
        public static Dictionary<string, FailedRootData> FailedRootDictionary = new Dictionary<string, FailedRootData>();
        /// <summary>
        /// Public flags with no synchronisation. NeedRefreshFinanceOperate is set to true by the
        /// two operate-dictionary setters, and no member of this class resets it.
        /// </summary>
        public static bool NeedRefreshRefreshOperate = false;
        public static bool NeedRefreshFinanceOperate = false;

        private static GasLimitSetting gasLimitSetting;
        private static Dictionary<string, GasLimitBase> gasLimitBaseData;
        public static Dictionary<string, GasLimitBase> GasLimitBaseData
        {
            get
            {
                // Built once from GasLimitSetting loaded with empty name and path arguments. The
                // first entry per apiCoinType wins. Later changes made to the dictionary are saved
                // only through the setter.
                if (gasLimitBaseData == null)
                {
                    gasLimitBaseData = new Dictionary<string, GasLimitBase>();
                    if (gasLimitSetting == null) gasLimitSetting = Methods.Get<GasLimitSetting>("", "");
                    if (gasLimitSetting == null) gasLimitSetting = new GasLimitSetting();
                    gasLimitSetting.GasLimitBaseData.ForEach(p =>
                    {
                        if (!gasLimitBaseData.ContainsKey(p.apiCoinType)) gasLimitBaseData.Add(p.apiCoinType, p);
                    });
                }
                return gasLimitBaseData;
            }
            set
            {
                // Null becomes an empty dictionary. Its values replace the cached GasLimitSetting,
                // which is then saved.
                gasLimitBaseData = value;
                if (gasLimitBaseData == null)
                {
                    gasLimitBaseData = new Dictionary<string, GasLimitBase>();
                }
                GasLimitSetting temp = new GasLimitSetting();
                foreach (var item in gasLimitBaseData)
                {
                    temp.GasLimitBaseData.Add(item.Value);
                }
                gasLimitSetting = temp;
                Methods.Set<GasLimitSetting>(gasLimitSetting, "", "");
            }
        }

        private static BaseSetting baseSetting;
        public static BaseSetting BaseSetting
        {
            get
            {
                // Loaded with empty name and path arguments, with a new BaseSetting as the
                // fallback.
                if (baseSetting == null) baseSetting = Methods.Get<BaseSetting>("", "");
                if (baseSetting == null) baseSetting = new BaseSetting();
                return baseSetting;
            }
            set
            {
                // A null value keeps the current settings, which are saved again. The event still
                // receives value, so it is null in that case.
                if (value != null) baseSetting = value;
                Methods.Set<BaseSetting>(baseSetting, "", "");
                AfterItemValueChanged?.Invoke(value, PublicItemType.BaseSetting);
            }
        }
        /// <summary>
        /// 保存主窗口
        /// </summary>
        public static Form MainForm { get; set; }

        /// <summary>
        /// 公用保存文件对话框
        /// </summary>
        private static SaveFileDialog pubSaveFileDialog;
        /// <summary>
        /// One SaveFileDialog is shared by all callers, so properties such as a filter or file name
        /// set by one caller are still present for the next.
        /// </summary>
        public static SaveFileDialog PubSaveFileDialog { get { if (pubSaveFileDialog == null) pubSaveFileDialog = new SaveFileDialog(); return pubSaveFileDialog; } }
    }
}
