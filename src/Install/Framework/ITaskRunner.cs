/*
 * Runs an ordered list of install tasks as one run.
 */
using System.Collections.Generic;

namespace Mivolin.Terminal.Adapter.Install.Framework
{
    public interface ITaskRunner
    {
        void RunTasks(IList<ITask> tasks);
    }
}
