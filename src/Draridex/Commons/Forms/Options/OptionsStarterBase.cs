/*
 * Opens a modal options dialog for a configuration type and finds Control types by GUID. A derived
 * class supplies the ConfigurationDescription, which is rebuilt for each dialog. The icon passed
 * in through IIconAware is kept and applied to every later dialog.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Draridex.Commons.Aspects.WinForms.TaskbarIcon;
using Draridex.Commons.Configuration;

namespace Draridex.Commons.Forms.Options {
    public abstract class OptionsStarterBase<TConfiguration> : IStarter, IIconAware where TConfiguration : ConfigurationBase, new() {
        private IConfigurationService<TConfiguration> service;
        private Icon icon;
        protected abstract ConfigurationDescription BuildDescription();
        protected OptionsStarterBase(IConfigurationService<TConfiguration> service) {
            this.service = service;
        }
        void IIconAware.EnableIcon(Icon icon) { this.icon = icon; }
        /// <summary>
        /// Returns true only when the dialog closes with OK, and the form is disposed on return
        /// either way.
        /// </summary>
        public bool Open(IWin32Window owner) {
            using(OptionsForm<TConfiguration> form = new OptionsForm<TConfiguration>(BuildDescription(), service)) {
                if(icon != null) {
                    form.ShowIcon = true;
                    form.Icon = icon;
                }
                return form.ShowDialog(owner) == DialogResult.OK;
            }
        }
        /// <summary>
        /// Searches the assembly of the runtime derived type, not this base class's assembly, for
        /// Control subclasses whose GuidAttribute matches id. It creates the first match, passing
        /// args as constructor arguments, and returns null when nothing matches.
        /// </summary>
        protected Control FindById(Guid id, params Object[] args) {
            Assembly assembly = GetType().Assembly;
            return assembly.GetTypes()
                .Where(type => typeof(Control).IsAssignableFrom(type))
                .Where(type => type.IsDefined(typeof(GuidAttribute), false))
                .Select(type => new {type, attribute = type.GetCustomAttributes(typeof(GuidAttribute), false)[0] as GuidAttribute})
                .Select(e => new {e, guid = new Guid(e.attribute.Value)})
                .Where(e => id == e.guid)
                .Select(e => (Control) Activator.CreateInstance(e.e.type, args))
                .FirstOrDefault();
        }
    }
}
