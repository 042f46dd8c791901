namespace Draridex.Commons.Downloader.Scheduler
{
  /// <summary>
  /// Provide an interface to build a task scheduler.
  /// </summary>
  /// <typeparam name="TEnvironmentContext">Type of environment context obtained in the task execution.</typeparam>
  /// <typeparam name="TTask">Type of task manageable bu the scheduler.</typeparam>
  public sealed class TaskSchedulerBuilder<TEnvironmentContext, TTask>
      where TEnvironmentContext : IEnvironmentContext
      where TTask : ITask<TEnvironmentContext>
  {
    #region Public Properties

    /// <summary>
    /// Gets or sets an object that provides the scheduling algorithms.
    /// </summary>
    public ITaskSchedulerAlgorithmProvider<TTask> AlgorithmProvider { get; set; }

    /// <summary>
    /// Gets or sets an object that provides the concurrency control mechanisms.
    /// </summary>
    public ITaskSchedulerConcurrencyController ConcurrencyController { get; set; }

    #endregion Public Properties


    #region Public Methods

    /// <summary>
    /// Build the scheduler.
    /// </summary>
    /// <returns>The scheduler implementation</returns>
    public ITaskScheduler<TEnvironmentContext, TTask> Build()
    {
      // Each call builds a new scheduler that shares the provider and controller set on this
      // builder at that moment.
      return new TaskScheduler<TEnvironmentContext, TTask>
      {
        AlgorithmProvider = this.AlgorithmProvider,
        ConcurrencyController = this.ConcurrencyController
      };
    }

    #endregion Public Methods
  }
}
