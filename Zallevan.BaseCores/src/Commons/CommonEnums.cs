namespace Zallevan.BaseCores.Commons
{
    /// <summary>
    /// 提示消息类型
    /// </summary>
    public enum MessageType { Info, Warning, Error, Alert, Success }

    /// <summary>
    /// 提示窗体类型
    /// </summary>
    public enum MessageFrmType { NoticeForm, ccreate }

    /// <summary>
    /// 接口返回码（resultCode）
    /// </summary>
    public enum ApiResCode { Ok = 200, RequestParamsError = 400, Failure = 500 }

    /// <summary>
    /// 币种分类，数值同CoinGroupBase（BCH不由GetCoinGroup给出）
    /// </summary>
    public enum CoinGroup { BTC = 10000, ETH = 10001, XRP = 10003, EOS = 10004, BCH = 10005 }

    /// <summary>
    /// 提币申请审核状态，0为待审核
    /// </summary>
    public enum AuthStatus { Pending = 0, Winding = 1, ReModify = 2 }

    /// <summary>
    /// 交易业务类型（businessType），与账单导出的筛选条件一致
    /// </summary>
    public enum TransactionType { send = 0, apply = 1, collect = 3, charge = 4 }

    /// <summary>
    /// 主币编码
    /// </summary>
    public enum CoinType { ETH = 60 }

    /// <summary>
    /// 阈值缺省值：-1为不限上限，0为下限
    /// </summary>
    public enum AmountBalace { MaximumNotLimited = -1, MinimumNotLimited = 0 }
}
