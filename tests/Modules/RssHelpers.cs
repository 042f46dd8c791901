using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Draridex.Commons.Configuration;
using Html.Downloader.Engine.Configuring;
using MDownloader.Extensibility;
using MDownloader.Extensibility.Common;
using Tests.Engine;

namespace Tests.Modules
{
	/// <summary>
	/// Reaches the RSS Monitor and Release Database modules as the program does: the managers the
	/// module service made, their options pages, and (the module types being internal) their members
	/// by name.
	/// </summary>
	internal static class RssHelpers
	{
		public static IModuleManager Manager(EngineHost host, Guid id)
		{
			return host.Container.GetService<IModuleService>().GetModuleById(id);
		}

		/// <summary>
		/// As the Options window (shown): loads the module's page from the saved configuration, lets the
		/// test edit it, saves it into the section and persists.
		/// </summary>
		public static void Configure(EngineHost host, IModuleManager manager, Action<Control> edit)
		{
			var service = host.Container.GetService<IConfigurationService<Configuration>>();
			var configuration = service.GetConfiguration();
			var description = manager.GetConfigurator().GetSectionDescriptor();
			var section = ((IConfigurationSection)configuration).GetSubsections().Single(x => x.Code == description.Code);
			var configurator = typeof(IConfigurator<>).MakeGenericType(section.GetType());
			using (var window = new Form { Text = "Options", Controls = { description.Control } })
			{
				window.Show();
				configurator.GetMethod("Load").Invoke(description.Control, new object[] { section });
				edit(description.Control);
				configurator.GetMethod("Save").Invoke(description.Control, new object[] { section });
			}
			service.Persist(configuration);
		}

		/// <summary>
		/// A method's result, or a property's or field's value, public or not.
		/// </summary>
		public static object Of(object target, string name, params object[] args)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				var method = type.GetMethods(all).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				if (method != null)
					return method.Invoke(target, args);
				var property = type.GetProperty(name, all);
				if (property != null)
					return property.GetValue(target);
				var field = type.GetField(name, all);
				if (field != null)
					return field.GetValue(target);
			}
			throw new MissingMemberException(target.GetType().Name, name);
		}
	}
}
