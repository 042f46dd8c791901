// TEMP: plain attributes so the Commons UI files compile until the woven aspects are merged.
// They do nothing; drop this file when the real aspect attributes land.
using System;

namespace Draridex.Commons.Aspects.WinForms.ExceptionHandling
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ExceptionHandledAttribute : Attribute
	{
	}
}

namespace Draridex.Commons.Aspects.WinForms.Synchronization
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MethodSynchronizerAttribute : Attribute
	{
		public MethodSynchronizerAttribute()
		{
		}

		public MethodSynchronizerAttribute(MethodSynchronizerMode mode)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class SynchronizedAttribute : Attribute
	{
	}
}

namespace Draridex.Commons.Aspects.WinForms.Asynchronousity
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class AsynchronousAttribute : Attribute
	{
		public AsynchronousAttribute()
		{
		}

		public AsynchronousAttribute(string message)
		{
		}

		public AsynchronousAttribute(AsynchronousMode mode, string message)
		{
		}
	}
}
