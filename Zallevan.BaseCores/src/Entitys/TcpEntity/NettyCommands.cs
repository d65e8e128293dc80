namespace Zallevan.BaseCores.Entitys.TcpEntity
{
    /// <summary>
    /// 通讯指令
    /// </summary>
    public static class NettyCommands
    {
        #region 指令版本
        /// <summary>
        /// 指令版本
        /// </summary> 
        public const int COMMANDS_VERSION = 1;
        #endregion

        #region  
        /// <summary>
        /// 链接服务器
        /// </summary> 
        public const short CONNECT = 11001;

        /// <summary>
        /// 推送请求
        /// </summary> 
        public const short PUSH_REQUEST = 11002; 

        /// <summary>
        /// 心跳指令
        /// </summary> 
        public const short HEART_BEAT = 11004;

        /// <summary>
        /// 检测自身代理的币编码的绑定秘钥锁状态
        /// </summary> 
        public const short TRADE_CHECKBIND_TOKEN = 21016;

        /// <summary>
        /// 创建路径
        /// </summary> 
        public const short TRADE_CREATE_ROOT_PATH = 21008;

        /// <summary>
        /// 创建子路径
        /// </summary> 
        public const short TRADE_CREATE_CHILD_PATH = 21009;

        /// <summary>
        /// 查询地址的BIP路径
        /// </summary> 
        public const short TRADE_GETFULL_PATH = 21010;

        /// <summary>
        /// 转帐
        /// </summary> 
        public const short TRADE_SEND_TRADE = 21011;

        /// <summary>
        /// 与WITB客户端调起提币密钥机制 通讯
        /// </summary> 
        public const short TRADE_WITHDRAW_CLIENT_CALL = 21015;

        /// <summary>
        /// 查询客户端交易记录
        /// </summary> 
        public const short TRADE_QUERY_TRANSLOG = 21022;

        /// <summary>
        /// 检测自身代理的币编码
        /// </summary> 
        public const short TRADE_CLIENT_SUPPORT_TOKEN = 21023;

        /// <summary>
        /// 检查钱包地址状态
        /// </summary> 
        public const short TRADE_FLUSH_ADDRESS_BALANCE = 21034;

        /// <summary>
        /// 检测理财申请资源是否有效
        /// </summary> 
        public const short TRADE_CHECK_APPLY_STATUS = 21042;

        /// <summary>
        /// 生成路径后推送校验指令
        /// </summary> 
        public const short TRADE_CREATE_PATH_PUSH = 21051;
        #endregion

        #region Manager指令段

        /// <summary>
        /// 向网关验证Mechant的合法性
        /// </summary> 
        public const short MANAGER_VERIFY_MERCHANT = 30000;

        /// <summary>
        /// 向网关初始化Mechant
        /// </summary> 
        public const short MANAGER_INIT_MERCHANT = 30001;

        /// <summary>
        /// 登录指令
        /// </summary> 
        public const short MANAGER_LOGIN = 30002;

        /// <summary>
        /// 设置用户信息
        /// </summary> 
        public const short MANAGER_SET_USERINFO = 30003;

        /// <summary>
        /// 查询Manger用户信息
        /// </summary> 
        public const short MANAGER_MULTI_USER = 30004;

        /// <summary>
        /// 查询指定Manger用户信息
        /// </summary> 
        public const short MANAGER_SINGLE_USER = 30005;

        /// <summary>
        /// 查询Manger权限
        /// </summary> 
        public const short MANAGER_QUERY_PERMISSION = 30006;

        /// <summary>
        /// 变更机构管理员状态
        /// </summary> 
        public const short MANAGER_ALTER_STATUS = 30007;

        /// <summary>
        /// 操作钱包
        /// </summary> 
        public const short MANAGER_OPERATE_WALLET = 30008;

        /// <summary>
        /// 查询钱包列表
        /// </summary> 
        public const short MANAGER_QUERY_BASEWALLET = 30009;

        /// <summary>
        /// 钱包解绑
        /// </summary> 
        public const short MANAGER_UNTYING_WALLET = 30010;

        /// <summary>
        /// 查询钱包详情
        /// </summary> 
        public const short MANAGER_QUERY_WALLETDETAILS = 30011;

        /// <summary>
        /// 钱包改登录密码
        /// </summary> 
        public const short MANAGER_ALTER_PASSWORD = 30012;

        /// <summary>
        /// 查询钱包资产
        /// </summary> 
        public const short MANAGER_QUERY_WALLETBALANCE = 30013;

        /// <summary>
        /// 查询网关USDT列表
        /// </summary> 
        public const short MANAGER_SUPPORT_TOKEN = 30014;
        #endregion



        #region 动态请求指令

        /// <summary>
        /// 校验开发者 Mac Uid KEY
        /// </summary> 
        public const short VERIFY_MAC_UID = 21003;


        /// <summary>
        /// 查询地址的BIP路径
        /// </summary> 
        public const short TRADE_GETPATH = 21004;

        /// <summary>
        /// 通知业务系统有新的交易
        /// </summary> 
        public const short TRADE_CENTER_NOTICE = 21013;

        /// <summary>
        /// 本地账户之间转帐 提币费用补充
        /// </summary> 
        public const short TRADE_TRANSFER_ACCOUNT_SUPPLY = 21014;

        /// <summary>
        /// 提币费用补充转帐请求 
        /// </summary> 
        public const short TRADE_REQTRANSFER_ACCOUNT_SUPPLY = 21017;

        /// <summary>
        /// 请求查询地址余额
        /// </summary> 
        public const short TRADE_AMOUNT_QUERY = 21025;

        /// <summary>
        /// 主动推送最新地址余额
        /// </summary> 
        public const short TRADE_AMOUNT_PUSH = 21026;


        /// <summary>
        /// 代理币种 
        /// </summary> 
        public const short SET_PROXY_COIN = 21030;

        /// <summary>
        /// 查询代理货币信息 
        /// </summary> 
        public const short QUERY_PROXY_COIN = 21032;

        /// <summary>
        /// 代理地址
        /// </summary> 
        public const short SET_PROXY_ADDRESS = 21031;

        /// <summary>
        /// 代理私钥 
        /// </summary> 
        public const short SET_PROXY_PRIVKEY = 21050;

        /// <summary>
        /// 查询代理货币地址 
        /// </summary> 
        public const short QUERY_PROXY_ADDRESS = 21033;

        /// <summary>
        ///  查询参考区块交易数据
        /// </summary> 
        public const short QUERY_REF_BLOCK = 21036;

        /// <summary>
        ///  验证EOS账户名称是否存在
        /// </summary> 
        public const short VERIFY_ACCOUNT_NAME = 21037;

        /// <summary>
        ///  激活EOS账户
        /// </summary> 
        public const short ACTIVE_ACCOUNT_NAME = 21038;

        /// <summary>
        ///  购买EOS的RAM
        /// </summary> 
        public const short EOS_SERIES_BUY_RAM = 21039;

        /// <summary>
        ///  购买代理CPU、NET资源
        /// </summary> 
        public const short EOS_SERIES_BUY_DELEGATE = 21040;

        /// <summary>
        ///  获取EOS账户RAM等信息
        /// </summary> 
        public const short EOS_SERIES_ACCOUNT_INFO = 21041;



        /// <summary>
        /// 查询理财设置信息 
        /// </summary> 
        public const short QUERY_FINANCE_INFO = 21044;

        /// <summary>
        /// 设置理财地址
        /// </summary> 
        public const short SET_FINANCE_ADDRESS = 21046;

        /// <summary>
        ///  BGS请求客户端协调确定币种
        /// </summary> 
        public const short BGS_INVOKE_CLIENT_COIN = 21052;

        /// <summary>
        /// 钱包服务推送
        /// </summary> 
        public const short SINGLE_USER_PUSH = 21053;

        /// <summary>
        /// 修改并且提交地址别名
        /// </summary> 
        public const short BGS_ALTER_ADDRESS_ALIAS = 21054;
        #endregion

    }
}
