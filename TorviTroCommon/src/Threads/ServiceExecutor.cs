/*
 * Runs each task on its own background thread. A name-to-task map, locked on the map itself, holds
 * each task from Execute until its Run returns or throws. This map is what answers whether a task
 * is running, and it blocks starting a second task with the same name.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TorviTroCommon.Common.Log;

namespace TorviTroCommon.Common.Threads
{
    /// <summary>
    /// 任务执行器：每个任务一个后台线程，按名称登记
    /// </summary>
    public class ServiceExecutor
    {
        private readonly Dictionary<string, IServiceTask> _tasks = new Dictionary<string, IServiceTask>();

        /// <summary>
        /// 启动任务，成功返回0；同名任务还在运行时返回-1
        /// </summary>
        public int Execute(IServiceTask task)
        {
            lock (_tasks)
            {
                // The check and the insert sit under one lock, so two concurrent starts with the
                // same name cannot both succeed.
                if (_tasks.ContainsKey(task.TaskName)) return -1;
                _tasks[task.TaskName] = task;
            }
            // A background thread does not keep the process alive at exit.
            var thread = new Thread(() => RunTask(task)) { IsBackground = true, Name = task.TaskName };
            thread.Start();
            return 0;
        }

        public IServiceTask GetTaskByName(string name)
        {
            lock (_tasks)
            {
                return _tasks.TryGetValue(name, out var task) ? task : null;
            }
        }

        private void RunTask(IServiceTask task)
        {
            try
            {
                task.Run();
            }
            catch (Exception ex)
            {
                // The exception is logged with its message only and then swallowed, so it does not
                // escape the thread and end the process.
                Logger.LogError("ServiceExecutor.RunTask", "Task [" + task.TaskName + "] failed : " + ex.Message);
            }
            finally
            {
                lock (_tasks)
                {
                    // Removing the task in finally frees the name for a new Execute, whether Run
                    // ended normally or threw.
                    _tasks.Remove(task.TaskName);
                }
            }
        }
    }
}
