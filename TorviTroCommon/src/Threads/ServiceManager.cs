/*
 * Singleton that gives access to one shared ServiceExecutor. IsTaskRunning checks whether a task
 * name is still registered, which is true from Execute until that task's Run returns.
 */
namespace TorviTroCommon.Common.Threads
{
    /// <summary>
    /// 后台任务管理
    /// </summary>
    public class ServiceManager
    {
        public static ServiceManager Instance { get; } = new ServiceManager();

        public ServiceExecutor CurrentExecutor { get; } = new ServiceExecutor();

        /// <summary>
        /// 该名称的任务是否还在运行(已启动且Run尚未返回)
        /// </summary>
        public bool IsTaskRunning(string name)
        {
            return CurrentExecutor.GetTaskByName(name) != null;
        }
    }
}
