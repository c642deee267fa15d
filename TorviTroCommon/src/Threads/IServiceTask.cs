namespace TorviTroCommon.Common.Threads
{
    /// <summary>
    /// 后台任务：Run在执行器的后台线程上运行，直到CancelTask后返回
    /// </summary>
    public interface IServiceTask
    {
        /// <summary>
        /// 任务名称，执行器按它查找任务
        /// </summary>
        string TaskName { get; }

        void Run();

        void CancelTask();
    }
}
