namespace Zallevan.BaseCores.Services
{
    /// <summary>
    /// 表示服务状态.
    /// </summary>
    public enum AppState
    {
        /// <summary>
        /// 正在启动
        /// </summary>
        Starting,
        /// <summary>
        /// 已启动
        /// </summary>
        Started,
        /// <summary>
        /// 正在停止
        /// </summary>
        Stoping,
        /// <summary>
        /// 已停止
        /// </summary>
        Stoped,
        /// <summary>
        /// 错误
        /// </summary>
        Error,
    }
}
