using System;
using System.Threading;
using AspectInjector.Broker;

namespace Draridex.Commons.Aspects.WinForms.ExceptionHandling {

	/// <summary>
	/// Hands an exception thrown by the method to the instance's <see cref="IExceptionHandler"/> and
	/// returns the default of the return type instead; an array type gets an empty array, so callers
	/// that add the result never receive null. An aborted thread is no error: it is not reported.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	[Aspect(Scope.Global)]
	[Injection(typeof(ExceptionHandledAttribute), Priority = 0)]
	public sealed class ExceptionHandledAttribute : Attribute {

		[Advice(Kind.Around, Targets = Target.Method)]
		public object Around(
			[Argument(Source.Target)] Func<object[], object> target,
			[Argument(Source.Arguments)] object[] arguments,
			[Argument(Source.Instance)] object instance,
			[Argument(Source.ReturnType)] Type returnType) {
			try {
				return target(arguments);
			}
			// Mono's HttpWebRequest wraps the abort of a thread waiting on a response in a WebException.
			catch(Exception ex) when(!(ex.GetBaseException() is ThreadAbortException)) {
				((IExceptionHandler)instance).Handle(ex);

				if(returnType.IsArray)
					return Array.CreateInstance(returnType.GetElementType(), 0);
				return returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
			}
		}
	}
}
