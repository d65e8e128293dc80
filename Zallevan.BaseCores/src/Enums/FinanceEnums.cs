/*
 * Declares the numeric codes exchanged with the wallet service: push message types, a finance
 * status, request and response command numbers, and contract coin groups. Command numbers above
 * 32767 do not fit a short, so they are stored through an unchecked cast. For example, 33040
 * becomes -32496, whose 16 bits are 0x8110. ByteBuffer.WriteShort sends those two bytes, which
 * read as unsigned 33040, and ReadShort turns them back into -32496, so a received command still
 * equals its enum member.
 */
namespace Zallevan.BaseCores.Enums
{
    /// <summary>
    /// 钱包服务推送类型（PushMessage.type）
    /// </summary>
    public enum PushType
    {
        /// <summary>
        /// Each member has an explicit number, so reordering members never changes the value
        /// compared or sent.
        /// </summary>
        PUSH_TYPE_LOGOUT = 1,
        PUSH_TYPE_FORCELOGOUT = 2,
        PUSH_TYPE_FREECHANGEDEVICE = 3,
        PUSH_TYPE_MERCHANT_DELETED = 4,
        PUSH_TYPE_USER_NOTAUTH = 5,
        PUSH_TYPE_USER_AUTH = 6
    }

    /// <summary>
    /// 归集监控状态
    /// </summary>
    public enum FinanceStatus
    {
        /// <summary>待确认：每笔归集交易按一笔计入监控</summary>
        FINANCE_WAIT_CONFIRM = 1
    }

    /// <summary>
    /// 归集服务请求指令（数值同NettyCommands；归集专用指令33xxx超出short，按16位无符号写出）
    /// </summary>
    public enum RequestCommand : short
    {
        /// <summary>转帐</summary>
        pullFinance = 21011,
        /// <summary>查询参考区块交易数据</summary>
        refblock = 21036,
        /// <summary>查询理财（归集）设置信息</summary>
        financeSetting = 21044,
        /// <summary>归集预处理</summary>
        reqFinancePre = unchecked((short)33040),
        /// <summary>归集心跳</summary>
        financeHeartBeat = unchecked((short)33042),
        /// <summary>取消归集</summary>
        dropFinance = unchecked((short)33043)
    }

    /// <summary>
    /// 归集服务应答指令
    /// </summary>
    public enum ResponseCommand : short
    {
        /// <summary>转帐回执</summary>
        pullFinance = 21011,
        /// <summary>交易推送</summary>
        pushTx = 21013,
        /// <summary>参考区块</summary>
        refblock = 21036,
        /// <summary>归集设置</summary>
        financeSetting = 21044,
        /// <summary>钱包服务推送</summary>
        pushMessage = 21053,
        /// <summary>强制其他终端退出回执</summary>
        resOutLogin = 30068,
        /// <summary>被踢出</summary>
        resLoginout = 30069,
        /// <summary>归集预处理回执</summary>
        reqFinancePre = unchecked((short)33040),
        /// <summary>用户权限调整推送</summary>
        pushPermissionChanged = unchecked((short)33041),
        /// <summary>通用回执（心跳）</summary>
        commonResult = unchecked((short)33042),
        /// <summary>归集结果回执</summary>
        pullFinanceResult = unchecked((short)33044)
    }

    /// <summary>
    /// 合约币分类（CoinData.CoinGroup）：ERC20同ETH组，TRC20为波场组
    /// </summary>
    public enum MainCoinGroup
    {
        ERC_TOKEN_20 = 10001,
        TRC_TOKEN_20 = 10006
    }
}
