/// <summary>
/// 页面常量枚举
/// </summary>
public enum OperateUI
{
    /// <summary>
    /// 钱包操作界面
    /// </summary>
    WalletControl = 0,

    /// <summary>
    /// 交易兑换页面
    /// </summary>
    ExchangeControl,

    /// <summary>
    /// 申请审批页面
    /// </summary>
    ApplyControl,

    /// <summary>
    /// 用户管理页面
    /// </summary>
    UserManagerControl,

    /// <summary>
    /// 钱包管理页面
    /// </summary>
    WalletManagerControl,

    /// <summary>
    /// 代理管理页面
    /// </summary>
    ProxyControl,

    /// <summary>
    /// 代理地址管理页面
    /// </summary>
    ProxyAddrControl,

    /// <summary>
    /// 理财管理控制台
    /// </summary>
    FinanceControl,

    /// <summary>
    /// 矿工费充值
    /// </summary>
    FeeRechargeControl,

    /// <summary>
    /// 矿工费归集锁定额度
    /// </summary>
    FeeLockedLimitControl,

    /// <summary>
    /// 设置页面
    /// </summary>
    SettingControl,

    /// <summary>
    /// 帮助页面
    /// </summary>
    HelpControl
}

/// <summary>
/// 公共内容类型枚举
/// </summary>
public enum PublicItemType
{

    /// <summary>
    /// 强制退出APP信号
    /// </summary>
    ForceQuit,

    /// <summary>
    /// ForceQuit is 0 and each later member counts up from there. Inserting or reordering members
    /// shifts the value of everything after.
    /// </summary>
    BaseSetting,

    LangeuageDictionary,

    ManagerUserInfo,

    ManagerUserDetails,

    ManagerWalletBaseInfomation,

    ManagerWalletInfomation,

    ContractDatas,

    ManagerWalletBalace,

    BasePermissions,

    /// <summary>
    /// 页面切换信号量
    /// </summary>
    CurrentAliveUI,

    /// <summary>
    /// 钱包切换信号量
    /// </summary>
    CurrentWallet,
    /// <summary>
    /// 帐户切换信号量
    /// </summary>
    AddrChanged,

    /// <summary>
    /// 账户交易金额变更
    /// </summary>
    WalletAmountChanged,

    /// <summary>
    /// 推送服务器实时行情
    /// </summary>
    RealTimeMarket,

    /// <summary>
    /// 充币地址访问记录
    /// </summary>
    RechargeOperateDictionary,

    /// <summary>
    /// 理财实名认证申请记录
    /// </summary>
    FinanceOperateDictionary,

    /// <summary>
    /// 理财钱包好友添加相关实体集合
    /// </summary>
    RspTsaApplicationData,

    /// <summary>
    /// 当前商户的代理币种比列模式
    /// </summary>
    SingleProxyData,

    /// <summary>
    /// 代理地址
    /// </summary>
    ProxyAddrData,

    /// <summary>
    /// 将查询到的账户信息全部
    /// </summary>
    CurrentUserDetails,
    /// <summary>
    /// 当前前端设置主钱包的领导新的钱包
    /// </summary>
    LeadNewCurrentWallet,
    /// <summary>
    /// 当前帐户的支持的币种列表
    /// </summary>
    CurrentUserSupportCoin,
    /// <summary>
    /// 归集规则变更
    /// </summary>
    AutoFinanceItemChanged,
    /// <summary>
    /// 刷新账户余额
    /// </summary>
    FreshAccountBalance,
    /// <summary>
    /// 归集监控变更
    /// </summary>
    FinanceMonitorItemChanged,
    /// <summary>
    /// 归集日志刷新
    /// </summary>
    FlushFileLogToUI,
}

/// <summary>
/// This global class repeats Zallevan.BaseCores.Commons.CoinGroupBase. Both must keep the same
/// values, or code will get different numbers depending on which one it names.
/// </summary>
public static class CoinGroupBase
{
    /// <summary>
    /// The group codes run from 10000 to 10004. UNKNOWN (20000) lies outside that range.
    /// </summary>
    public const int BTC = 10000;
    public const int ETH = 10001;
    public const int USDT = 10002;
    public const int XRP = 10003;
    public const int EOS = 10004;
    public const int UNKNOWN = 20000;
}
