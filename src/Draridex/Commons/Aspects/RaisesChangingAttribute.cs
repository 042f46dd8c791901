using System;
using System.ComponentModel;
using System.Linq;
using AspectInjector.Broker;

namespace Draridex.Commons.Aspects
{
    /// <summary>
    /// Before the property setter runs, raises each event of <see cref="EventNames"/> with a new
    /// instance of the matching <see cref="Types"/> entry; when a handler cancels a
    /// <see cref="CancelEventArgs"/>, the setter (and what <see cref="RaisesChangedAttribute"/>
    /// raises after it) is skipped.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    [Aspect(Scope.Global)]
    [Injection(typeof(RaisesChangingAttribute), Priority = 1)]
    public sealed class RaisesChangingAttribute : Attribute
    {
        public Type[] Types { get; set; }

        public string[] EventNames { get; set; }

        [Advice(Kind.Around, Targets = Target.Setter)]
        public object Around(
            [Argument(Source.Target)] Func<object[], object> target,
            [Argument(Source.Arguments)] object[] arguments,
            [Argument(Source.Instance)] object instance,
            [Argument(Source.Triggers)] Attribute[] triggers)
        {
            foreach (RaisesChangingAttribute trigger in triggers.OfType<RaisesChangingAttribute>())
            {
                for (int i = 0; i < trigger.EventNames.Length; i++)
                {
                    EventArgs e = (EventArgs)Activator.CreateInstance(trigger.Types[i]);
                    RaisesChangedAttribute.Raise(instance, trigger.EventNames[i], e);

                    CancelEventArgs cancel = e as CancelEventArgs;
                    if (cancel != null && cancel.Cancel)
                        return null;
                }
            }

            return target(arguments);
        }
    }
}
