using System;
using System.Linq;
using AspectInjector.Broker;
using Draridex.Commons.Aspects;

namespace MDownloader.Aspects
{
	/// <summary>
	/// After the property setter runs, raises the instance's EventHandler event named by the
	/// attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	[Injection(typeof(NotifyChangedAttribute.Notifier))]
	public sealed class NotifyChangedAttribute : Attribute
	{
		private readonly string eventName;

		public NotifyChangedAttribute(string eventName)
		{
			this.eventName = eventName;
		}

		/// <summary>
		/// The advice; apart from the attribute, which has no parameterless constructor for the
		/// weaver to build its single instance with.
		/// </summary>
		[Aspect(Scope.Global)]
		public sealed class Notifier
		{
			[Advice(Kind.After, Targets = Target.Setter)]
			public void After(
				[Argument(Source.Instance)] object instance,
				[Argument(Source.Triggers)] Attribute[] triggers)
			{
				foreach (NotifyChangedAttribute trigger in triggers.OfType<NotifyChangedAttribute>())
					RaisesChangedAttribute.Raise(instance, trigger.eventName, EventArgs.Empty);
			}
		}
	}
}
