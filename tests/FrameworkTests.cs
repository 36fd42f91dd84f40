/*
 * Tests how the task runner passes values and ends a run, and how RunProgramWaitTask maps exit
 * codes. ResultTask records a copy of the values it was given and returns a chosen result type
 * with an entry of its own. This shows which tasks ran and what each received. The process test
 * runs sh with chosen exit codes.
 */
using System;
using System.Collections.Generic;
using Mivolin.Common.Utility;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Install.Framework.Tasks;
using Xunit;

namespace Mivolin.Terminal.Adapter.Updater.Tests
{
    public class FrameworkTests
    {
        private class ResultTask : Task
        {
            private readonly TaskResultType _type;
            /// <summary>
            /// Stays null until Execute runs, so null means the runner never reached this task.
            /// </summary>
            public IDictionary<string, string> ValuesSeen;

            public ResultTask(TaskResultType type)
            {
                _type = type;
            }

            public override TaskResult Execute()
            {
                // This is a copy, so later changes to the shared dictionary cannot alter what this
                // task saw.
                ValuesSeen = new Dictionary<string, string>(Values);
                var result = new TaskResult(_type, _type.ToString());
                // The key is the type's name, for example Warning mapped to done, so the next task
                // can show it received this task's values.
                result.Values[_type.ToString()] = "done";
                return result;
            }
        }

        [Fact]
        public void TheRunGoesOnPastWarningsWithTheValuesAndEndsAtAStopOrAnError()
        {
            // Environment.ExitCode is process-wide, so the finally block resets it for the other
            // tests.
            try
            {
                var runner = new TaskRunner(false, "Updater tests");
                var warning = new ResultTask(TaskResultType.Warning);
                var stop = new ResultTask(TaskResultType.Stop);
                var notRun = new ResultTask(TaskResultType.Success);

                runner.RunTasks(new List<ITask> { warning, stop, notRun });
                // The Stop task saw the Warning task's entry, so a Warning neither ends the run
                // nor drops its values.
                Assert.Equal("done", stop.ValuesSeen["Warning"]);
                Assert.Null(notRun.ValuesSeen);
                // Stop ends the run without a failing exit code.
                Assert.Equal(0, Environment.ExitCode);

                // notRun is reused here; its ValuesSeen is still null from the first run, so the
                // next check shows the Error also stopped before it.
                runner.RunTasks(new List<ITask> { new ResultTask(TaskResultType.Error), notRun });
                Assert.Null(notRun.ValuesSeen);
                Assert.Equal(1, Environment.ExitCode);
            }
            finally
            {
                Environment.ExitCode = 0;
            }
        }

        [Fact]
        public void RunProgramWaitTaskSucceedsOnlyWhenTheProgramExitsWithZero()
        {
            // This needs sh on PATH.
            var task = new RunProgramWaitTask(new ProcessStarter()) { FileToRun = "sh", Arguments = "-c \"exit 0\"" };
            Assert.Equal(TaskResultType.Success, task.Execute().Result);

            task.Arguments = "-c \"exit 3\"";
            var result = task.Execute();
            Assert.Equal(TaskResultType.Error, result.Result);
            // The failure message carries the program's exit code.
            Assert.Contains("exit code was 3", result.Message);

            task.FileToRun = "no-such-program";
            // A program that cannot be started gives an Error result instead of an exception.
            Assert.Equal(TaskResultType.Error, task.Execute().Result);
        }
    }
}
