/*
 * Contract for one install step: values handed in, a result from Execute, and cleanup.
 */
using System.Collections.Generic;

namespace Mivolin.Terminal.Adapter.Install.Framework
{
    public interface ITask
    {
        IDictionary<string, string> Values { get; set; }
        TaskResult Execute();
        void CleanUp();
    }
}
