namespace Draridex.Commons.Downloader
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.CompilerServices;
  using System.Threading;
  using Draridex.Commons.Downloader.Scheduler;

  /// <summary>
  /// Asbtract implementation of a asynchronous downloader.
  /// </summary>
  /// <typeparam name="TEnvironmentContext">Type of the context which will be passed to the task executed by the engine.</typeparam>
  /// <typeparam name="TTask">Type of the tasks expected by the engine.</typeparam>
  public abstract class DownloaderBase<TEnvironmentContext, TTask> : IEngine, ITaskSchedulerAlgorithmProvider<TTask>, ITaskSchedulerConcurrencyController
      where TEnvironmentContext : IEnvironmentContext
      where TTask : ITask<TEnvironmentContext>
  {
    /// <summary>
    /// Periodic timer which will be used to handle tasks.
    /// </summary>
    private Timer timer;

    /// <summary>
    /// Internal task scheduler that will be used to schedule the tasks.
    /// </summary>
    protected ITaskScheduler<TEnvironmentContext, TTask> scheduler;

    /// <summary>
    /// Flag storing if the engine has been initialized.
    /// </summary>
    private bool initialized;

    /// <summary>
    /// Service locator.
    /// </summary>
    private Dictionary<Type, object> services = new Dictionary<Type, object>();

    /// <summary>
    /// Current status of the engine.
    /// </summary>
    private EngineStatus status = EngineStatus.Stopped;

    /// <summary>
    /// Initializes a new instance of the DownloaderBase class.
    /// </summary>
    protected DownloaderBase()
    {
      // The engine passes itself as both algorithm provider and concurrency controller, so the
      // scheduler calls back into the protected virtual hooks below.
      TaskSchedulerBuilder<TEnvironmentContext, TTask> builder = new TaskSchedulerBuilder<TEnvironmentContext, TTask>
      {
        AlgorithmProvider = this,
        ConcurrencyController = this
      };

      // Created disarmed (infinite due time and period); no tick fires until Start or Resume arms
      // it.
      this.timer = new Timer(this.OnTick, null, Timeout.Infinite, Timeout.Infinite);
      this.scheduler = builder.Build();
    }

    /// <summary>
    /// Occurs when the engine is starting.
    /// </summary>
    public event EventHandler Starting;

    /// <summary>
    /// Occurs when the engine has been started.
    /// </summary>
    public event EventHandler Started;

    /// <summary>
    /// Occurs when the engine is pausing.
    /// </summary>
    public event EventHandler Pausing;

    /// <summary>
    /// Occurs when the engine has been paused.
    /// </summary>
    public event EventHandler Paused;

    /// <summary>
    /// Occurs when the engine is resuming.
    /// </summary>
    public event EventHandler Resuming;

    /// <summary>
    /// Occurs when the engine has been resumed.
    /// </summary>
    public event EventHandler Resumed;

    /// <summary>
    /// Occurs when the engine is stopping.
    /// </summary>
    public event EventHandler Stopping;

    /// <summary>
    /// Occurs when the engine has been stopped.
    /// </summary>
    public event EventHandler Stopped;

    /// <summary>
    /// Gets the current status of the engine.
    /// </summary>
    public EngineStatus Status
    {
      get { return status; }
    }

    /// <summary>
    /// Start the engine.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Start()
    {
      // Start only acts from Stopped; calling it while Starting, Started, Paused or Stopping does
      // nothing.
      if (status != EngineStatus.Stopped) return;

      try
      {
        status = EngineStatus.Starting;
        OnStarting();

        // Initialization runs once per instance, so a Stop followed by Start does not rebuild the
        // scheduler or deserialize items again.
        if (!this.initialized)
        {
          this.OnInitializeTaskScheduler();
          this.OnDeserializeItems();
          this.OnInitialized();
          // Set only after all three hooks succeed; if one throws, the next Start repeats the
          // whole sequence.
          this.initialized = true;
        }

        // Start the engine.
        this.timer.Change(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
        
        // Started is set only after the timer is armed, so handlers of the Started event see a
        // running engine.
        status = EngineStatus.Started;
        OnStarted();
      }
      catch
      {
        // Any failure while starting disarms the timer, reports Stopped and rethrows, so the
        // engine never stays in Starting.
        this.timer.Change(Timeout.Infinite, Timeout.Infinite);

        status = EngineStatus.Stopped;
        OnStopped();
        throw;
      }
    }

    /// <summary>
    /// Stop the engine.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Stop()
    {
      // Stop acts only from Started or Paused, so a stopped engine never raises Stopping or
      // Stopped twice.
      if (status != EngineStatus.Started && status != EngineStatus.Paused) return;

      try
      {
        status = EngineStatus.Stopping;
        OnStopping();

        // Stop the engine.
        this.timer.Change(Timeout.Infinite, Timeout.Infinite);
      }
      finally
      {
        // Runs even if a Stopping handler throws, so the engine always ends Stopped; the exception
        // still propagates.
        status = EngineStatus.Stopped;
        OnStopped();
      }
    }

    /// <summary>
    /// Pause the engine.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Pause()
    {
      // Only a running engine can be paused; Pause on a stopped engine is ignored.
      if (status != EngineStatus.Started) return;

      try
      {
        status = EngineStatus.Pausing;
        OnPausing();

        // Paused the engine.
        this.timer.Change(Timeout.Infinite, Timeout.Infinite);
      }
      finally
      {
        // Even if a Pausing handler throws, the state still becomes Paused and the exception
        // propagates.
        status = EngineStatus.Paused;
        OnPaused();
      }
    }

    /// <summary>
    /// Resume the engine.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Resume()
    {
      // Resume acts only from Paused; from Stopped the caller must use Start instead.
      if (status != EngineStatus.Paused) return;

      try
      {
        // Resume reports Starting rather than Resuming while the Resuming handlers run.
        status = EngineStatus.Starting;
        OnResuming();

        // Resume the engine.
        this.timer.Change(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));

        status = EngineStatus.Started;
        OnResumed();
      }
      catch
      {
        // Unlike Start, a failure here is swallowed: the engine falls back to Stopped and the
        // caller gets no exception.
        this.timer.Change(Timeout.Infinite, Timeout.Infinite);

        status = EngineStatus.Stopped;
        OnStopped();
      }
    }

    /// <summary>
    /// Get a service by the type.
    /// </summary>
    /// <typeparam name="T">Type of the service needed.</typeparam>
    /// <returns>The service registered.</returns>
    public T GetService<T>()
    {
      // Throws KeyNotFoundException when no service was registered under exactly typeof(T); a base
      // or interface type does not match a derived registration.
      return (T)this.services[typeof(T)];
    }

    /// <summary>
    /// Update the configuration of the engine.
    /// </summary>
    public void UpdateConfiguration()
    {
      this.OnUpdateConfiguration();
    }

    /// <summary>
    /// Get scheduling algorithms associated to a scope.
    /// </summary>
    /// <param name="scope">Scope of the scheduling algorithms requested.</param>
    /// <returns>Scheduling algorithms associated to the scope requested.</returns>
    protected virtual ITaskSchedulerAlgorithm<TTask>[] GetAlgorithms(TaskSchedulerAlgorithmScope scope)
    {
      // By default no scheduling algorithms apply to any scope.
      return new ITaskSchedulerAlgorithm<TTask>[0];
    }

    /// <summary>
    /// Get the number of task executed concurrently.
    /// </summary>
    /// <returns>Number of task executed concurrently.</returns>
    protected virtual int OnGetNumberOfConcurrentlyExecutedTasks()
    {
      // Default global limit: at most 10 tasks run at once.
      return TaskScheduler<TEnvironmentContext, TTask>.DefaultNumberOfConcurrentlyExecutedTasks;
    }

    /// <summary>
    /// Get the number of task associated to a family executed concurrently.
    /// </summary>
    /// <param name="family">Id of the family of the tasks.</param>
    /// <returns>Number of task executed concurrently of the family requested.</returns>
    protected virtual int OnGetNumberOfConcurrentlyExecutedTasks(Guid family)
    {
      // Default per-family limit: tasks of the same family run one at a time.
      return TaskScheduler<TEnvironmentContext, TTask>.DefaultNumberOfConcurrentlyExecutedInFamily;
    }

    /// <summary>
    /// Called periodically to handle tasks.
    /// </summary>
    protected virtual void OnTick()
    {
    }

    /// <summary>
    /// Called when the engine is starting.
    /// </summary>
    protected virtual void OnStarting()
    {
      if (this.Starting != null)
      {
        this.Starting(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Called when the engine has been started.
    /// </summary>
    protected virtual void OnStarted()
    {
      if (this.Started != null)
      {
        this.Started(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Called when the engine is pausing.
    /// </summary>
    protected virtual void OnPausing()
    {
      if (this.Pausing != null)
      {
        this.Pausing(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Called when the engine has been paused.
    /// </summary>
    protected virtual void OnPaused()
    {
      if (this.Paused != null)
      {
        this.Paused(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Called when the engine is resuming.
    /// </summary>
    protected virtual void OnResuming()
    {
      if (this.Resuming != null)
      {
        this.Resuming(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Called when the engine has been resumed.
    /// </summary>
    protected virtual void OnResumed()
    {
      if (this.Resumed != null)
      {
        this.Resumed(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Called when the engine is stopping.
    /// </summary>
    protected virtual void OnStopping()
    {
      if (this.Stopping != null)
      {
        this.Stopping(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Called when the engine has been stopped.
    /// </summary>
    protected virtual void OnStopped()
    {
      if (this.Stopped != null)
      {
        this.Stopped(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Called when the engine task scheduler has to be initialized.
    /// </summary>
    protected abstract void OnInitializeTaskScheduler();

    /// <summary>
    /// Register a service.
    /// </summary>
    /// <typeparam name="T">Type of the service.</typeparam>
    /// <param name="service">Instance of the service.</param>
    protected void RegisterService<T>(T service)
    {
      // Dictionary.Add throws if a service of the same type is already registered.
      this.services.Add(typeof(T), service);
    }

    /// <summary>
    /// Called when the engine has been created.
    /// </summary>
    protected abstract void OnInitialized();

    /// <summary>
    /// Get the context needed by the task scheduler to execute the next tasks requested.
    /// </summary>
    /// <returns>The environment context for this iteration.</returns>
    protected abstract TEnvironmentContext GetEnvironmentContext();

    /// <summary>
    /// Deserialize the tasks which has been serialized into the storage.
    /// </summary>
    protected abstract void OnDeserializeItems();

    /// <summary>
    /// Update the configuration of the engine.
    /// </summary>
    protected abstract void OnUpdateConfiguration();

    /// <summary>
    /// Called periodically to handle a new iteration.
    /// </summary>
    /// <param name="state">Optional state object passed by the framework. We don't need it.</param>
    private void OnTick(object state)
    {
      // Locking on the timer keeps a late-firing callback from overlapping a tick already in
      // progress.
      lock (this.timer)
      {
        try
        {
          // The timer is disarmed while tasks run, so a slow iteration delays the next tick
          // instead of queueing another.
          this.timer.Change(Timeout.Infinite, Timeout.Infinite);

          // Execute the new tasks requested.
          lock (this.scheduler)
          {
            // A fresh environment context is requested on every tick.
            this.scheduler.ExecuteNextTasks(this.GetEnvironmentContext());
          }

          // Tick.
          this.OnTick();
        }
        finally
        {
          // Rearms the timer even after an exception, unless Stop or Pause (which hold the same
          // lock) ran meanwhile.
          lock (this)
          {
            if (status == EngineStatus.Started) this.timer.Change(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
          }
        }
      }
    }

    /// <summary>
    /// Get scheduling algorithms associated to a scope.
    /// </summary>
    /// <param name="scope">Scope of the scheduling algorithms requested.</param>
    /// <returns>Scheduling algorithms associated to the scope requested.</returns>
    ITaskSchedulerAlgorithm<TTask>[] ITaskSchedulerAlgorithmProvider<TTask>.GetAlgorithms(TaskSchedulerAlgorithmScope scope)
    {
      return this.GetAlgorithms(scope);
    }

    /// <summary>
    /// Get the number of task executed concurrently.
    /// </summary>
    /// <returns>Number of task executed concurrently.</returns>
    int ITaskSchedulerConcurrencyController.GetNumberOfConcurrentlyExecutedTasks()
    {
      return this.OnGetNumberOfConcurrentlyExecutedTasks();
    }

    /// <summary>
    /// Get the number of task associated to a family executed concurrently.
    /// </summary>
    /// <param name="family">Id of the family of the tasks.</param>
    /// <returns>Number of task executed concurrently of the family requested.</returns>
    int ITaskSchedulerConcurrencyController.GetNumberOfConcurrentlyExecutedTasks(Guid family)
    {
      return this.OnGetNumberOfConcurrentlyExecutedTasks(family);
    }
  }
}
