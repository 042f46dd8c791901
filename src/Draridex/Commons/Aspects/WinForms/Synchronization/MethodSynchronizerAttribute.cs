using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using AspectInjector.Broker;

namespace Draridex.Commons.Aspects.WinForms.Synchronization {

	/// <summary>
	/// Runs the method on the UI thread of the instance, a control: when called from another thread
	/// it is invoked there, blocking the caller, or for <see cref="MethodSynchronizerMode.BeginInvoke"/>
	/// posted without waiting. On the UI thread it runs directly.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	[Aspect(Scope.Global)]
	[Injection(typeof(MethodSynchronizerAttribute), Priority = 1)]
	public sealed class MethodSynchronizerAttribute : Attribute {

		private readonly MethodSynchronizerMode mode;

		public MethodSynchronizerAttribute()
			: this(MethodSynchronizerMode.Default) {
		}

		public MethodSynchronizerAttribute(MethodSynchronizerMode mode) {
			this.mode = mode;
		}

		[Advice(Kind.Around, Targets = Target.Method)]
		public object Around(
			[Argument(Source.Target)] Func<object[], object> target,
			[Argument(Source.Arguments)] object[] arguments,
			[Argument(Source.Instance)] object instance,
			[Argument(Source.Triggers)] Attribute[] triggers) {
			// A control without a handle marshals through the nearest parent that has one, as on
			// .NET; Mono's InvokeRequired is false for it, so the method would run on the caller's
			// thread and reach X11 from there.
			Control marshal = instance as Control;
			while(marshal != null && !marshal.IsHandleCreated && marshal.Parent != null)
				marshal = marshal.Parent;
			ISynchronizeInvoke control = (ISynchronizeInvoke)(marshal ?? instance);
			if(!control.InvokeRequired)
				return target(arguments);

			// [Synchronized], the older name, carries no mode and behaves as the default.
			MethodSynchronizerAttribute trigger = triggers.OfType<MethodSynchronizerAttribute>().FirstOrDefault();
			if(trigger != null && trigger.mode == MethodSynchronizerMode.BeginInvoke) {
				control.BeginInvoke(target, new object[] { arguments });
				return null;
			}

			// The exception is caught on the UI thread and rethrown here as thrown: Mono's Invoke
			// would wrap it in a TargetInvocationException.
			Exception error = null;
			object result = control.Invoke(new Func<object>(() => {
				try {
					return target(arguments);
				}
				catch(Exception ex) {
					error = ex;
					return null;
				}
			}), null);
			if(error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
			return result;
		}
	}
}
