namespace Zallevan.BaseCores.Entitys.TcpEntity
{
    /// <summary>
    /// 交易/管理通讯指令（数值同 NettyCommands）
    /// </summary>
    public enum TransactionCmd : short
    {
        /// <summary>创建路径</summary>
        resCreateRootPath = 21008,
        /// <summary>创建子路径</summary>
        resCreateChildPath = 21009,
        /// <summary>查询地址的BIP路径</summary>
        resGetWalletPath = 21010,
        /// <summary>转帐</summary>
        resTransaction = 21011,
        /// <summary>通知业务系统有新的交易</summary>
        reqTransaction = 21013,
        /// <summary>本地账户之间转帐 提币费用补充</summary>
        resQueryApply = 21014,
        /// <summary>与WITB客户端调起提币密钥机制 通讯</summary>
        resTsaApplicationOperate = 21015,
        /// <summary>提币费用补充转帐请求</summary>
        resTsaApplications = 21017,
        /// <summary>查询客户端交易记录</summary>
        resQueryGeneralTransaction = 21022,
        /// <summary>检测自身代理的币编码</summary>
        reqGetContractInfo = 21023,
        /// <summary>请求查询地址余额</summary>
        resQueryAddressAmount = 21025,
        /// <summary>主动推送最新地址余额</summary>
        resReqAmountChanged = 21026,
        /// <summary>代理币种</summary>
        resSetProxyCoin = 21030,
        /// <summary>代理地址</summary>
        reqSetProxyAddress = 21031,
        /// <summary>查询代理货币信息</summary>
        resGetProxyCoin = 21032,
        /// <summary>查询代理货币地址</summary>
        resGetProxyAddress = 21033,
        /// <summary>检查钱包地址状态</summary>
        resForceUpdateAddressAmount = 21034,
        /// <summary>查询参考区块交易数据</summary>
        resRefBlock = 21036,
        /// <summary>检测理财申请资源是否有效</summary>
        reqForceTsaApplicationOperate = 21042,
        /// <summary>查询理财设置信息</summary>
        resSynProxyRecharge = 21044,
        /// <summary>设置理财地址</summary>
        resSynProxyFinance = 21046,
        /// <summary>代理私钥</summary>
        resSetProxyPrivKeys = 21050,
        /// <summary>生成路径后推送校验指令</summary>
        reqSynProxyPrivKeys = 21051,
        /// <summary>钱包服务推送</summary>
        reqQueryUserDetails = 21053,
        /// <summary>修改并且提交地址别名</summary>
        reqAlterPathAlias = 21054,
        /// <summary>设置用户信息</summary>
        resCreateUserInfo = 30003,
        /// <summary>查询Manger用户信息</summary>
        resQueryUserInfo = 30004,
        /// <summary>查询指定Manger用户信息</summary>
        resQueryUserDetails = 30005,
        /// <summary>查询Manger权限</summary>
        resQueryPermission = 30006,
        /// <summary>变更机构管理员状态</summary>
        reqAlterUserStatus = 30007,
        /// <summary>操作钱包</summary>
        resCreateWallet = 30008,
        /// <summary>查询钱包列表</summary>
        resQueryWallet = 30009,
        /// <summary>钱包解绑</summary>
        reqUntyingWalletInfo = 30010,
        /// <summary>查询钱包详情</summary>
        reqQueryWalletDetails = 30011,
        /// <summary>钱包改登录密码</summary>
        resQuit = 30012,
        /// <summary>查询钱包资产</summary>
        resQueryWalletBalanceFeild = 30013,
        /// <summary>查询网关USDT列表</summary>
        resGetContractInfo = 30014
    }
}
