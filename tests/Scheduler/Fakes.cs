using System;
using System.Collections.Concurrent;
using System.Threading;
using Draridex.Commons.Downloader;
using Draridex.Commons.Downloader.Scheduler;
using Xunit;

namespace Tests.Scheduler
{
    public sealed class Env : IEnvironmentContext { }

    public sealed class Job : ITask<Env>, IResultable<int>
    {
        private readonly Action<Job, ITaskSchedulerContext> body;
        public readonly ManualResetEvent Release = new ManualResetEvent(false);
        public int Runs, A, B;

        public Job(Guid family, Guid isolation, Action<Job, ITaskSchedulerContext> body = null, TaskIsolation level = TaskIsolation.Exclusive)
        {
            TaskFamily = family;
            IsolationFamily = isolation;
            IsolationLevel = level;
            // With no body the job completes at once.
            this.body = body ?? ((j, s) => s.Complete(j));
        }

        public static Job Blocking(Guid family, Guid isolation, TaskIsolation level = TaskIsolation.Exclusive)
        {
            // Waits at most 10 s, so a test that never sets Release does not hold a worker for
            // ever.
            return new Job(family, isolation, (j, s) => { j.Release.WaitOne(10000); s.Complete(j); }, level);
        }

        public string Name { get { return "job"; } }
        public TaskImportance Importance { get { return TaskImportance.Normal; } }
        public TaskPriority Priority { get { return TaskPriority.Normal; } }
        public TaskIsolation IsolationLevel { get; private set; }
        public Guid TaskFamily { get; private set; }
        public Guid IsolationFamily { get; private set; }

        public void Execute(Env environment, ITaskSchedulerContext scheduler)
        {
            // Interlocked, because Execute runs on scheduler threads while tests read Runs.
            Interlocked.Increment(ref Runs);
            body(this, scheduler);
        }

        /// <summary>
        /// Execute returns this value once the job completes.
        /// </summary>
        public int GetResult() { return 42; }
    }

    /// <summary>Concurrency limits, and packed-score algorithms (A then B, 4 bits each) for the isolation scope.</summary>
    public sealed class Rules : ITaskSchedulerConcurrencyController, ITaskSchedulerAlgorithmProvider<Job>
    {
        /// <summary>
        /// Both limits default to 10, so they only bite when a test lowers them.
        /// </summary>
        public int All = 10, Family = 10;

        public int GetNumberOfConcurrentlyExecutedTasks() { return All; }
        public int GetNumberOfConcurrentlyExecutedTasks(Guid family) { return Family; }

        public ITaskSchedulerAlgorithm<Job>[] GetAlgorithms(TaskSchedulerAlgorithmScope scope)
        {
            // A fills the high 4 bits and B the low 4, so A = 1 packs to 16 and B = 9 to 9.
            return scope == TaskSchedulerAlgorithmScope.IsolationFamily
                ? new ITaskSchedulerAlgorithm<Job>[] { new Score(j => j.A), new Score(j => j.B) }
                : new ITaskSchedulerAlgorithm<Job>[0];
        }

        private sealed class Score : ITaskSchedulerAlgorithm<Job>
        {
            private readonly Func<Job, long> score;
            public Score(Func<Job, long> score) { this.score = score; }
            public Guid Id { get { return Guid.Empty; } }
            public string Name { get { return "score"; } }
            public int Width { get { return 4; } }
            public TaskSchedulerAlgorithmScope Scope { get { return TaskSchedulerAlgorithmScope.IsolationFamily; } }
            public long Calculate(Job[] tasks, Job task) { return score(task); }
        }
    }

    /// <summary>Items handed over by other threads; Take waits at most 5 s.</summary>
    public sealed class Inbox<T>
    {
        private readonly BlockingCollection<T> items = new BlockingCollection<T>();

        public void Add(T item) { items.Add(item); }

        public T Take()
        {
            T item;
            // Fails the test after 5 s instead of blocking for ever.
            Assert.True(items.TryTake(out item, 5000), "nothing came");
            return item;
        }

        public bool TryTake(out T item, int milliseconds) { return items.TryTake(out item, milliseconds); }

        public T[] Drain()
        {
            var all = new System.Collections.Generic.List<T>();
            T item;
            while (items.TryTake(out item)) all.Add(item);
            return all.ToArray();
        }
    }

    /// <summary>Records the scheduler's events by kind.</summary>
    public sealed class Events
    {
        private readonly Inbox<string> seen = new Inbox<string>();
        public TaskPostponeEventArgs Postponed;
        public TaskFailureEventArgs Failed;

        public Events(ITaskScheduler<Env, Job> scheduler)
        {
            scheduler.TaskQueued += (s, e) => seen.Add("Queued");
            scheduler.TaskStarted += (s, e) => seen.Add("Started");
            // The args are stored before the name is added, so they are set once WaitFor returns.
            scheduler.TaskPostponed += (s, e) => { Postponed = e; seen.Add("Postponed"); };
            scheduler.TaskCancelled += (s, e) => seen.Add("Cancelled");
            scheduler.TaskCompleted += (s, e) => seen.Add("Completed");
            scheduler.TaskAborted += (s, e) => seen.Add("Aborted");
            scheduler.TaskFailed += (s, e) => { Failed = e; seen.Add("Failed"); };
        }

        /// <summary>Waits for the named event, skipping the others.</summary>
        public void WaitFor(string kind)
        {
            // Skipped events are lost. Waiting for an event that came before one already consumed
            // fails after 5 s.
            while (seen.Take() != kind) { }
        }
    }

    public sealed class Engine : DownloaderBase<Env, Job>
    {
        public readonly Inbox<string> Log = new Inbox<string>();
        public Action<Engine> Tick = e => { };
        public Exception FailInit;

        public Engine()
        {
            foreach (var name in new[] { "Starting", "Started", "Pausing", "Paused", "Resuming", "Resumed", "Stopping", "Stopped" })
            {
                // Each name must be a public EventHandler event on the engine; otherwise GetEvent
                // returns null and the constructor throws.
                GetType().GetEvent(name).AddEventHandler(this, (EventHandler)((s, e) => Log.Add(name)));
            }
        }

        public ITaskScheduler<Env, Job> Scheduler { get { return scheduler; } }

        protected override void OnTick() { Log.Add("Tick"); Tick(this); }
        /// <summary>
        /// Throwing here makes Start fail, as FailedStartEndsStoppedAndIsRetried needs.
        /// </summary>
        protected override void OnInitializeTaskScheduler() { if (FailInit != null) throw FailInit; }
        protected override void OnInitialized() { }
        protected override Env GetEnvironmentContext() { return new Env(); }
        protected override void OnDeserializeItems() { }
        protected override void OnUpdateConfiguration() { }
    }
}
