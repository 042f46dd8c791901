using System;
using System.Threading;
using Draridex.Commons.Downloader.Scheduler;
using Xunit;

namespace Tests.Scheduler
{
    public class TaskSchedulerTests
    {
        private static ITaskScheduler<Env, Job> Build(Rules rules)
        {
            // One Rules object sets both the limits and the ordering.
            return new TaskSchedulerBuilder<Env, Job> { AlgorithmProvider = rules, ConcurrencyController = rules }.Build();
        }

        private static TaskStatus StatusOf(ITaskScheduler<Env, Job> scheduler, Job job)
        {
            return scheduler.GetStatus(job).Status;
        }

        [Fact]
        public void QueuedTaskRunsAndCompletes()
        {
            var scheduler = Build(new Rules());
            var events = new Events(scheduler);
            var job = new Job(Guid.NewGuid(), Guid.NewGuid());
            var done = new Inbox<bool>();
            scheduler.Register(job, (j, success) => done.Add(success));
            // Still Queued, because nothing runs before ExecuteNextTasks.
            Assert.Equal(TaskStatus.Queued, StatusOf(scheduler, job));

            scheduler.ExecuteNextTasks(new Env());
            // The events are awaited in the order they are raised. Waiting for an earlier one
            // after a later one would fail.
            events.WaitFor("Queued");
            events.WaitFor("Started");
            events.WaitFor("Completed");
            Assert.True(done.Take());
            // A finished task is dropped, so it has no status left.
            Assert.Null(scheduler.GetStatus(job));
        }

        [Fact]
        public void ExclusiveTasksWaitForTheirFamilyLimitFreeOnesDoNot()
        {
            var scheduler = Build(new Rules { Family = 1 });
            var events = new Events(scheduler);
            var family = Guid.NewGuid();
            var first = Job.Blocking(family, Guid.NewGuid());
            var second = Job.Blocking(family, Guid.NewGuid());
            var free = Job.Blocking(family, Guid.NewGuid(), TaskIsolation.Free);
            scheduler.Register(first, second);
            scheduler.ExecuteNextTasks(new Env());
            // Family = 1 lets only one of the two exclusive jobs run. Which one starts is not
            // fixed, so both cases are handled.
            Assert.NotEqual(StatusOf(scheduler, first), StatusOf(scheduler, second));
            var running = StatusOf(scheduler, first) == TaskStatus.Working ? first : second;
            var waiting = running == first ? second : first;

            scheduler.Register(free);
            scheduler.ExecuteNextTasks(new Env());
            // A Free job ignores the family limit, even while that family is full.
            Assert.Equal(TaskStatus.Working, StatusOf(scheduler, free));
            Assert.Equal(TaskStatus.Queued, StatusOf(scheduler, waiting));

            running.Release.Set();
            free.Release.Set();
            // Two completions, the running job and the free one, before the family has room again.
            events.WaitFor("Completed");
            events.WaitFor("Completed");
            // Nothing starts on its own when a slot frees; the next call starts the waiting job.
            scheduler.ExecuteNextTasks(new Env());
            Assert.Equal(TaskStatus.Working, StatusOf(scheduler, waiting));
            waiting.Release.Set();
        }

        [Fact]
        public void OverallLimitCapsExclusiveTasksOfDifferentFamilies()
        {
            // All = 1 holds back a second job even though the two families differ.
            var scheduler = Build(new Rules { All = 1 });
            var first = Job.Blocking(Guid.NewGuid(), Guid.NewGuid());
            var second = Job.Blocking(Guid.NewGuid(), Guid.NewGuid());
            scheduler.Register(first, second);

            scheduler.ExecuteNextTasks(new Env());
            Assert.NotEqual(StatusOf(scheduler, first), StatusOf(scheduler, second));
            first.Release.Set();
            second.Release.Set();
        }

        [Fact]
        public void WithoutControllerAFamilyRunsOneTaskAtATime()
        {
            // With no controller the family limit acts as one.
            var scheduler = new TaskSchedulerBuilder<Env, Job>().Build();
            var family = Guid.NewGuid();
            var first = Job.Blocking(family, Guid.NewGuid());
            var second = Job.Blocking(family, Guid.NewGuid());
            scheduler.Register(first, second);

            scheduler.ExecuteNextTasks(new Env());
            Assert.NotEqual(StatusOf(scheduler, first), StatusOf(scheduler, second));
            first.Release.Set();
            second.Release.Set();
        }

        [Fact]
        public void LowestPackedScoreStartsFirst()
        {
            var scheduler = Build(new Rules { Family = 1 });
            var family = Guid.NewGuid();
            var jobs = new[] { Job.Blocking(family, Guid.NewGuid()), Job.Blocking(family, Guid.NewGuid()), Job.Blocking(family, Guid.NewGuid()) };
            jobs[0].A = 1;
            jobs[1].B = 9;
            jobs[2].B = 3; // packed (A << 4) + B: 16, 9, 3
            scheduler.Register(jobs);

            scheduler.ExecuteNextTasks(new Env());
            // The lowest packed score, 3 for jobs[2], runs first. The limit of 1 keeps the others
            // queued.
            Assert.Equal(new[] { TaskStatus.Queued, TaskStatus.Queued, TaskStatus.Working },
                Array.ConvertAll(jobs, j => StatusOf(scheduler, j)));
            foreach (var job in jobs) job.Release.Set();
        }

        [Fact]
        public void PostponedTaskReportsItsPeriodAndStaysQueued()
        {
            var scheduler = Build(new Rules());
            var events = new Events(scheduler);
            var job = new Job(Guid.NewGuid(), Guid.NewGuid(), (j, s) => s.Postpone(j, TimeSpan.FromSeconds(30)));
            scheduler.Register(job);

            scheduler.ExecuteNextTasks(new Env());
            events.WaitFor("Postponed");
            // The lower bound allows for time passing before the event reports the period.
            Assert.InRange(events.Postponed.Period.TotalSeconds, 25, 30);
            // A second call within the period does not run the task again, so Runs stays 1.
            scheduler.ExecuteNextTasks(new Env());
            var status = scheduler.GetStatus(job);
            Assert.Equal(TaskStatus.Queued, status.Status);
            Assert.True(status.IsPostponed());
            Assert.Equal(1, job.Runs);
        }

        [Fact]
        public void FailedAndCancelledTasksReportNoSuccess()
        {
            var scheduler = Build(new Rules());
            var events = new Events(scheduler);
            var done = new Inbox<bool>();
            var boom = new InvalidOperationException("boom");
            // An exception thrown by the task is reported as the failure reason, the same
            // instance.
            scheduler.Register(new Job(Guid.NewGuid(), Guid.NewGuid(), (j, s) => { throw boom; }), (j, success) => done.Add(success));
            scheduler.ExecuteNextTasks(new Env());
            events.WaitFor("Failed");
            Assert.Same(boom, events.Failed.Reason);
            Assert.False(done.Take());

            scheduler.Register(new Job(Guid.NewGuid(), Guid.NewGuid(), (j, s) => s.Cancel(j)), (j, success) => done.Add(success));
            scheduler.ExecuteNextTasks(new Env());
            events.WaitFor("Cancelled");
            Assert.False(done.Take());
        }

        [Fact]
        public void RemovingARunningTaskAbortsIt()
        {
            var scheduler = Build(new Rules());
            var events = new Events(scheduler);
            var started = new ManualResetEvent(false);
            // The job never completes itself, so only removal can end it.
            var job = new Job(Guid.NewGuid(), Guid.NewGuid(), (j, s) => { started.Set(); Thread.Sleep(10000); });
            var done = new Inbox<bool>();
            scheduler.Register(job, (j, success) => done.Add(success));
            scheduler.ExecuteNextTasks(new Env());
            Assert.True(started.WaitOne(5000));

            scheduler.RemoveTask(job);
            // The callback reports no success before the Aborted event is awaited.
            Assert.False(done.Take());
            events.WaitFor("Aborted");
            Assert.Null(scheduler.GetStatus(job));
        }

        [Fact]
        public void BlockingExecuteTimesOutAndDropsTheTask()
        {
            var scheduler = Build(new Rules());
            var job = new Job(Guid.NewGuid(), Guid.NewGuid());
            // Nothing calls ExecuteNextTasks, so the job never runs. The call times out after 50
            // ms, and the task is dropped.
            Assert.Throws<TimeoutException>(() => scheduler.Execute<Env, Job, Job, int>(job, TimeSpan.FromMilliseconds(50)));
            Assert.Null(scheduler.GetStatus(job));
        }
    }
}
