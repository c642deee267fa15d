/*
 * Runs a blocking task through the shared ServiceManager executor and follows its lifecycle. The
 * task is accepted with 0 and listed as running while Run blocks, a second task of the same name
 * is refused, and it is dropped once cancelling lets Run return.
 */
using System.Threading;
using TorviTroCommon.Common.Threads;
using Xunit;

namespace TorviTro.Tests.Common
{
    public class ServiceManagerTests
    {
        private class LoopTask : IServiceTask
        {
            public readonly ManualResetEventSlim Started = new ManualResetEventSlim();
            private readonly ManualResetEventSlim _cancel = new ManualResetEventSlim();
            public string TaskName => "TestLoopTask";

            /// <summary>
            /// Run signals Started and then blocks until CancelTask sets the cancel event, so the
            /// task stays running for exactly as long as the test chooses.
            /// </summary>
            public void Run()
            {
                Started.Set();
                _cancel.Wait();
            }

            public void CancelTask()
            {
                _cancel.Set();
            }
        }

        [Fact]
        public void TaskRunsUntilCancelled()
        {
            var manager = ServiceManager.Instance;
            var task = new LoopTask();

            Assert.Equal(0, manager.CurrentExecutor.Execute(task));
            Assert.True(task.Started.Wait(5000));
            Assert.True(manager.IsTaskRunning("TestLoopTask"));
            // a second task of the same name is refused while the first runs
            Assert.NotEqual(0, manager.CurrentExecutor.Execute(new LoopTask()));

            manager.CurrentExecutor.GetTaskByName("TestLoopTask").CancelTask();
            // Execute returns while Run is still blocked, so Run finishes on its own; the
            // manager's state is therefore polled for up to five seconds rather than read once.
            Assert.True(SpinWait.SpinUntil(() => !manager.IsTaskRunning("TestLoopTask"), 5000));
            Assert.Null(manager.CurrentExecutor.GetTaskByName("TestLoopTask"));
        }
    }
}
