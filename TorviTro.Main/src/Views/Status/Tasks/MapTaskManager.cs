/*
 * Registers and cancels one background task through the shared ServiceManager executor. Init hands
 * the task to the executor, and ShutDown cancels it by name if the manager reports it running. One
 * instance is created lazily on first access to Instance.
 */
using TorviTro.Main.Views.Status.Tasks;
using TorviTroCommon.Common.Log;
using TorviTroCommon.Common.Threads;
using System;

namespace TorviTro.Main.Views.Status.Tasks
{
    /// <summary>
    /// 地图相关任务实现类
    /// </summary>
    public class MapTaskManager
    {
        private static MapTaskManager _instance;

        public static MapTaskManager Instance => _instance ?? (_instance = new MapTaskManager());

        /// <summary>
        /// 注册任务
        /// </summary>
        public void Init()
        {
            try
            {
                AddTask("UpdateViewTask", new UpdateViewTask());
            }
            catch (Exception ex)
            {
                // Registration errors are logged and swallowed, so a failed Init leaves the
                // application running without the update task.
                Logger.LogError("MapTaskManager.Init", "【MapTaskManager】： Init Tasks Failed : " + ex.Message);
            }
        }

        /// <summary>
        /// 关闭任务
        /// </summary>
        public void ShutDown()
        {
            RemoveTask("UpdateViewTask");
        }

        // 添加任务
        private void AddTask(string taskName, IServiceTask task)
        {
            // Any nonzero result from Execute counts as a failure and triggers a cancel by name;
            // only zero means the executor accepted the task.
            if (ServiceManager.Instance.CurrentExecutor.Execute(task) != 0)
            {
                RemoveTask(taskName);
            }
        }

        // 取消任务
        private void RemoveTask(string taskName)
        {
            // Cancels only when the manager reports the name as running; the null-conditional call
            // covers GetTaskByName finding nothing.
            if (ServiceManager.Instance.IsTaskRunning(taskName))
            {
                IServiceTask task = ServiceManager.Instance.CurrentExecutor.GetTaskByName(taskName);
                task?.CancelTask();
            }
        }
    }
}
