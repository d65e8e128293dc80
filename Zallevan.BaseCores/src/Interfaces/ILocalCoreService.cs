using Zallevan.BaseCores.Commons;


namespace Zallevan.BaseCores.Interfaces
{
    /// <summary>
    /// 请求协议服务接口 
    /// </summary>
    public interface IBaseService 
    {
        /// <summary>
        /// 初始化设置参数 
        /// </summary>
        bool Init(ClientConfig clientConfig);

        /// <summary>
        /// 获取客户端配置信息
        /// </summary>
        ClientConfig GetClientConfig();

        /// <summary>
        /// 设置客户端配置信息
        /// </summary>
        bool SetClientConfig(ClientConfig clientConfig);

        /// <summary>
        /// 获取自增字段
        /// </summary>
        int GetRequestId(bool Next = true);


        /// <summary>
        /// 与服务器建立连接
        /// </summary>
        bool Connect();
        /// <summary>
        /// 登陆或者注册 
        /// </summary>
        bool Login();

        /// <summary>
        /// 推送请求
        /// </summary>
        bool PushRequest();

        /// <summary>
        /// 退出登录
        /// </summary>
        bool LoginOut();

        /// <summary>
        /// 发送心跳
        /// </summary>
        bool HeartBeat(int RequestId);

        /// <summary>
        /// 释放所有资源
        /// </summary>
        bool Release();
    }

    /// <summary>
    /// 需要初始化界面控件的接口
    /// </summary>
    public interface IBaseUIContrl
    {
        /// <summary>
        /// Each control that implements this does its own setup here.
        /// </summary>
        void InitControl();
    }
}
