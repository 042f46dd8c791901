using System;
using System.Linq;
using System.Threading;
using AspectInjector.Broker;

namespace Draridex.Commons.Aspects.WinForms.Asynchronousity {

	/// <summary>
	/// Runs the method on a new worker thread and returns at once. The instance, an
	/// <see cref="IAsynchronous"/>, gets OnStart with the message and OnTick with the worker (which
	/// it may abort) before the worker starts, and OnComplete when the worker ends, however it ends.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	[Aspect(Scope.Global)]
	[Injection(typeof(AsynchronousAttribute), Priority = 2)]
	public sealed class AsynchronousAttribute : Attribute {

		private readonly AsynchronousMode mode;
		private readonly string message;

		public AsynchronousAttribute()
			: this(AsynchronousMode.Real, null) {
		}

		public AsynchronousAttribute(string message)
			: this(AsynchronousMode.Real, message) {
		}

		public AsynchronousAttribute(AsynchronousMode mode, string message) {
			this.mode = mode;
			this.message = message;
		}

		[Advice(Kind.Around, Targets = Target.Method)]
		public object Around(
			[Argument(Source.Target)] Func<object[], object> target,
			[Argument(Source.Arguments)] object[] arguments,
			[Argument(Source.Instance)] object instance,
			[Argument(Source.Triggers)] Attribute[] triggers) {
			AsynchronousAttribute trigger = triggers.OfType<AsynchronousAttribute>().First();
			IAsynchronous host = (IAsynchronous)instance;

			Thread worker = new Thread(() => {
				try {
					target(arguments);
				}
				catch(Exception ex) when(ex.GetBaseException() is ThreadAbortException) {
					// Aborted by the host (a Break button), the abort maybe wrapped: the worker just ends.
					Thread.ResetAbort();
				}
				finally {
					host.OnComplete();
				}
			});
			worker.IsBackground = trigger.mode == AsynchronousMode.Background;

			host.OnStart(trigger.message);
			host.OnTick(worker);
			worker.Start();
			return null;
		}
	}
}
