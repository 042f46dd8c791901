using System;

namespace Draridex.Commons.Downloader.Scheduler
{
    /// <summary>
    /// Passed to a running task so it can end itself, cancel, or defer itself or its family.
    /// </summary>
    public interface ITaskSchedulerContext
    {
        void Complete(ITaskInfo task);
        void Cancel(ITaskInfo task);

        void RemoveFamily(ITaskInfo task);
        void Postpone(ITaskInfo task, TimeSpan period);
        void Postpone(Guid family, TimeSpan period);
    }
}
