using System;

namespace Draridex.Commons.Downloader.Scheduler
{
    /// <summary>
    /// Numeric values order the levels from least to most important, in case they are compared or
    /// stored as numbers.
    /// </summary>
    public enum TaskImportance
    {
        Background = 0,
        Normal = 1,
        Important = 2
    }

    public enum TaskPriority
    {
        Lowest = 0,
        Low = 1,
        Normal = 2,
        High = 3,
        Highest = 4
    }

    /// <summary>
    /// Exclusive tasks are meant to run apart from others in the same IsolationFamily.
    /// </summary>
    public enum TaskIsolation 
    {
        Exclusive = 0,
        Free = 1
    }

    public interface ITaskInfo
    {
        string Name { get; }
        TaskImportance Importance { get; }
        TaskPriority Priority { get; }
        TaskIsolation IsolationLevel { get; }
        Guid TaskFamily { get; }
        Guid IsolationFamily { get; }
    }
}
