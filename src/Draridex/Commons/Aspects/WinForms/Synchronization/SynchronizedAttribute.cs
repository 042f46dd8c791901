using System;
using AspectInjector.Broker;

namespace Draridex.Commons.Aspects.WinForms.Synchronization {

	/// <summary>
	/// Older name of <see cref="MethodSynchronizerAttribute"/> in its default mode.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	[Injection(typeof(MethodSynchronizerAttribute), Priority = 1)]
	public sealed class SynchronizedAttribute : Attribute {
	}
}
