using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Draridex.Commons.Aspects;
using Draridex.Commons.Aspects.WinForms.Asynchronousity;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using Draridex.Commons.Aspects.WinForms.Synchronization;
using MDownloader.Aspects;
using Xunit;

namespace Tests.Aspects
{
    public class AspectsTests
    {
        /// <summary>
        /// Bounds every wait, so a broken aspect fails the test instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Each method throws. ExceptionHandled should pass the exception to Handle and return the
        /// type's default.
        /// </summary>
        private sealed class Failing : IExceptionHandler
        {
            public readonly List<Exception> Handled = new List<Exception>();

            [ExceptionHandled]
            public int Count()
            {
                throw new InvalidOperationException("count");
            }

            [ExceptionHandled]
            public string[] Build()
            {
                throw new InvalidOperationException("build");
            }

            void IExceptionHandler.Handle(Exception ex)
            {
                Handled.Add(ex);
            }
        }

        [Fact]
        public void ExceptionGoesToHandleAndCallReturnsDefault()
        {
            var failing = new Failing();

            // Zero is default(int), returned after the handler ran.
            Assert.Equal(0, failing.Count());

            Assert.Equal("count", Assert.Single(failing.Handled).Message);
        }

        [Fact]
        public void FailedArrayBuildReturnsEmptyArrayNotNull()
        {
            // A menu binder calls AddRange on what Build returns.
            Assert.Empty(new Failing().Build());
        }

        /// <summary>
        /// A control whose handle lives on the test's thread, which pumps its messages while a
        /// worker calls it. No second loop: Mono's Application.ExitThread on a thread with no main
        /// form posts WM_QUIT to the hidden window of the thread that first used WinForms, so that
        /// loop ran on and a later test's modal dialog there returned at once.
        /// </summary>
        private sealed class Window : Control, IExceptionHandler
        {
            /// <summary>
            /// Set in Open, so Record can tell whether a call ran on the handle's thread.
            /// </summary>
            public Thread UiThread;
            public readonly List<string> Calls = new List<string>();
            public readonly ManualResetEventSlim Gate = new ManualResetEventSlim();
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();

            public static Window Open()
            {
                var window = new Window { UiThread = Thread.CurrentThread };
                // Reading Handle creates it on this thread. That thread is where synchronized
                // calls are marshalled to.
                IntPtr handle = window.Handle;
                return window;
            }

            public void Close()
            {
                Dispose();
            }

            /// <summary>
            /// Runs the call on a worker and pumps this thread's messages until it is done and the
            /// condition holds; the worker's failure is rethrown here.
            /// </summary>
            public static void FromWorker(Action call, Func<bool> until = null)
            {
                Exception failure = null;
                // The worker's exception is captured because one left unhandled on a thread ends
                // the process, and the test never sees it.
                var worker = new Thread(() => { try { call(); } catch (Exception e) { failure = e; } });
                worker.Start();
                var deadline = DateTime.Now + Wait;
                // Marshalled calls run only while this thread pumps messages. Without DoEvents an
                // Invoke from the worker would hang until the deadline. The loop also runs on
                // after the worker ends until the condition holds, which posted calls need.
                while ((worker.IsAlive || (until != null && !until())) && DateTime.Now < deadline)
                {
                    Application.DoEvents();
                    Thread.Sleep(5);
                }
                // A worker still running at the deadline fails here, before any captured failure
                // is checked.
                Assert.False(worker.IsAlive);
                if (failure != null)
                    throw new Xunit.Sdk.XunitException(failure.ToString());
            }

            private void Record(string call)
            {
                // Both threads may record at once.
                lock (Calls)
                    Calls.Add(call + (Thread.CurrentThread == UiThread ? "@ui" : "@other"));
            }

            [MethodSynchronizer]
            public void Blocking()
            {
                // The delay makes a call that did not block the worker show up: Older would then
                // be recorded first.
                Thread.Sleep(200);
                Record("invoke");
            }

            [Synchronized]
            public int Older()
            {
                Record("older");
                return 7;
            }

            [MethodSynchronizer]
            public void Throwing()
            {
                throw new InvalidOperationException("invoked");
            }

            [MethodSynchronizer(MethodSynchronizerMode.BeginInvoke)]
            public void Posted()
            {
                // The Gate is set only after the worker has seen Calls empty. If BeginInvoke
                // blocked the worker, this would wait out the timeout and the worker's check would
                // fail.
                Gate.Wait(Wait);
                Record("begin");
                Done.Set();
            }

            [ExceptionHandled, MethodSynchronizer(MethodSynchronizerMode.BeginInvoke)]
            public void PostedFailure()
            {
                throw new InvalidOperationException("posted");
            }

            /// <summary>
            /// Handle is marshalled too, so the recorded thread shows where the posted failure was
            /// handled. Done ends FromWorker's wait.
            /// </summary>
            [MethodSynchronizer]
            void IExceptionHandler.Handle(Exception ex)
            {
                Record("handle " + ex.Message);
                Done.Set();
            }
        }

        [Fact]
        public void SynchronizedCallFromWorkerBlocksOnUiThreadForInvoke()
        {
            Window window = Window.Open();
            try
            {
                Window.FromWorker(() =>
                {
                    window.Blocking();
                    Assert.Equal(7, window.Older());
                });

                Assert.Equal(new[] { "invoke@ui", "older@ui" }, window.Calls);
            }
            finally
            {
                window.Close();
            }
        }

        [Fact]
        public void InvokedExceptionReachesCallerAsThrown()
        {
            Window window = Window.Open();
            try
            {
                // The worker's own [ExceptionHandled] must get the real exception, not a wrapper.
                Window.FromWorker(() => Assert.Equal("invoked", Assert.Throws<InvalidOperationException>(() => window.Throwing()).Message));
            }
            finally
            {
                window.Close();
            }
        }

        [Fact]
        public void SynchronizedCallFromWorkerDoesNotWaitForBeginInvoke()
        {
            Window window = Window.Open();
            try
            {
                Window.FromWorker(() =>
                {
                    window.Posted();
                    // Checked before the Gate is released, so the posted body cannot have recorded
                    // yet.
                    Assert.Empty(window.Calls);
                    window.Gate.Set();
                }, () => window.Done.IsSet);
                Assert.Equal(new[] { "begin@ui" }, window.Calls);
            }
            finally
            {
                window.Close();
            }
        }

        [Fact]
        public void PostedFailureIsHandledOnUiThread()
        {
            Window window = Window.Open();
            try
            {
                // A posted failure never reaches the worker, so the wait is on Handle's Done
                // instead.
                Window.FromWorker(() => window.PostedFailure(), () => window.Done.IsSet);
                Assert.Equal(new[] { "handle posted@ui" }, window.Calls);
            }
            finally
            {
                window.Close();
            }
        }

        private sealed class Worker : IAsynchronous, IExceptionHandler
        {
            public readonly List<string> Calls = new List<string>();
            public readonly ManualResetEventSlim Gate = new ManualResetEventSlim();
            public readonly ManualResetEventSlim Completed = new ManualResetEventSlim();
            public Thread Ticked;
            public Thread Body;

            public void Start(bool fail)
            {
                Run(fail);
            }

            [Asynchronous(AsynchronousMode.Background, "Working...")]
            [ExceptionHandled]
            private void Run(bool fail)
            {
                Body = Thread.CurrentThread;
                Record("body");
                // Until the Gate is set the body blocks. Start returning with Completed unset
                // therefore shows the body did not run inline.
                Gate.Wait(Wait);
                if (fail)
                    throw new InvalidOperationException("failed");
                Gate.Wait(Wait);
            }

            private void Record(string call)
            {
                lock (Calls)
                    Calls.Add(call);
            }

            void IAsynchronous.OnStart(string message)
            {
                Record("start " + message);
            }

            void IAsynchronous.OnTick(Thread thread)
            {
                Ticked = thread;
                Record("tick");
            }

            void IAsynchronous.OnComplete()
            {
                Record("complete");
                Completed.Set();
            }

            void IExceptionHandler.Handle(Exception ex)
            {
                Record("handle " + ex.Message);
            }
        }

        [Fact]
        public void AsynchronousCallReturnsAtOnceAndRunsOnWorker()
        {
            var worker = new Worker();

            worker.Start(false);
            Assert.False(worker.Completed.IsSet);

            worker.Gate.Set();
            Assert.True(worker.Completed.Wait(Wait));
            Assert.Equal(new[] { "start Working...", "tick", "body", "complete" }, worker.Calls);
            // OnTick is given the thread that runs the body.
            Assert.Same(worker.Ticked, worker.Body);
            Assert.NotSame(Thread.CurrentThread, worker.Body);
        }

        [Fact]
        public void AsynchronousBodyThatThrowsIsHandledThenCompleted()
        {
            var worker = new Worker();

            worker.Start(true);
            worker.Gate.Set();

            Assert.True(worker.Completed.Wait(Wait));
            // Handle runs before OnComplete, so completion is reported even after a failure.
            Assert.Equal(new[] { "start Working...", "tick", "body", "handle failed", "complete" }, worker.Calls);
        }

        [Fact]
        public void AbortedWorkerCompletesWithoutReportingAnError()
        {
            var worker = new Worker();

            worker.Start(false);
            // Waits until the body is running, so the abort hits the body itself.
            SpinWait.SpinUntil(() => { lock (worker.Calls) return worker.Calls.Contains("body"); }, Wait);
            worker.Ticked.Abort();

            Assert.True(worker.Completed.Wait(Wait));
            // No "handle" entry: the abort is not passed to the exception handler.
            Assert.Equal(new[] { "start Working...", "tick", "body", "complete" }, worker.Calls);
        }

        private sealed class Named
        {
            private string name;

            public event EventHandler NameChanged;

            [NotifyChanged("NameChanged")]
            [NotNull]
            public string Name
            {
                get { return name; }
                set { name = value; }
            }
        }

        [Fact]
        public void NotifyChangedRaisesNamedEventAfterSetter()
        {
            var named = new Named();
            string seen = null;
            // The handler reads Name back, so the event must be raised after the field is set.
            named.NameChanged += (sender, e) => seen = ((Named)sender).Name;

            named.Name = "new";

            Assert.Equal("new", seen);
        }

        [Fact]
        public void CancelledTitleChangingKeepsOldTitleAndRaisesNoChanged()
        {
            var titled = new Html.Engine.Domain.Page { Title = "old" };
            var calls = new List<string>();
            bool cancel = false;
            // The cancel flag is read when the event fires, so only the second assignment is
            // cancelled.
            titled.TitleChanging += (sender, e) => { calls.Add("changing " + titled.Title); e.Cancel = cancel; };
            titled.TitleChanged += (sender, e) => calls.Add("changed " + titled.Title);

            titled.Title = "new";
            cancel = true;
            titled.Title = "newer";

            Assert.Equal("new", titled.Title);
            // The cancelled set still raises Changing (seeing "new") but raises no Changed and
            // keeps the title.
            Assert.Equal(new[] { "changing old", "changed new", "changing new" }, calls);
        }
    }
}
