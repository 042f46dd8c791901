using System;
using System.Linq;
using Draridex.Commons.Downloader;
using Draridex.Commons.Downloader.Scheduler;
using Xunit;

namespace Tests.Scheduler
{
    public class EngineTests
    {
        [Fact]
        public void EngineRunsTasksOnItsTimerAndChangesState()
        {
            var engine = new Engine();
            engine.Start();
            Assert.Equal(EngineStatus.Started, engine.Status);
            var job = new Job(Guid.NewGuid(), Guid.NewGuid());
            Assert.Equal(42, engine.Scheduler.Execute<Env, Job, Job, int>(job, TimeSpan.FromSeconds(5)));
            Assert.Equal(1, job.Runs);

            engine.Pause();
            Assert.Equal(EngineStatus.Paused, engine.Status);
            engine.Resume();
            Assert.Equal(EngineStatus.Started, engine.Status);
            engine.Stop();
            Assert.Equal(EngineStatus.Stopped, engine.Status);
            // The timer may tick any number of times between the state changes, so ticks are left
            // out of the order checked.
            Assert.Equal("Starting Started Pausing Paused Resuming Resumed Stopping Stopped",
                string.Join(" ", engine.Log.Drain().Where(x => x != "Tick")));
        }

        [Fact]
        public void PauseDuringATickIsNotUndone()
        {
            // Pauses from inside the first tick.
            var engine = new Engine { Tick = e => e.Pause() };
            engine.Start();
            string entry;
            do entry = engine.Log.Take(); while (entry != "Tick");
            // Any tick within the 1.5 s after the first one means the pause was undone.
            while (engine.Log.TryTake(out entry, 1500))
                Assert.NotEqual("Tick", entry);
            Assert.Equal(EngineStatus.Paused, engine.Status);
        }

        [Fact]
        public void FailedStartEndsStoppedAndIsRetried()
        {
            var engine = new Engine { FailInit = new InvalidOperationException() };
            // A failing start throws, and the engine ends Stopped rather than part way started.
            Assert.Throws<InvalidOperationException>(() => engine.Start());
            Assert.Equal(EngineStatus.Stopped, engine.Status);
            engine.FailInit = null;
            // Once the failure is gone, the same engine can start again.
            engine.Start();
            Assert.Equal(EngineStatus.Started, engine.Status);
            engine.Stop();
        }
    }
}
