/*
 * Stores an ordered list of Guids, empty by default, and saves and loads it through a
 * SectionMapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Draridex.Commons.Configuration;
using Draridex.Commons.Configuration.Mapping;

namespace MDownloader.Engine.Configuring
{
	public sealed class SchedulerSection : IConfigurationSection
	{
		public const string SectionCode = "SCHEDULER";


		private List<Guid> order = new List<Guid>();

		/// <summary>
		/// Returns a copy; changing it does not reorder the section.
		/// </summary>
		public Guid[] GetAlgorithmsOrder()
		{
			return order.ToArray();
		}

		/// <summary>
		/// Replaces the list with a copy of the array, so later edits to the caller's array have no
		/// effect. A null array makes ToList throw.
		/// </summary>
		public void SetAlgorithmsOrder(Guid[] order)
		{
			this.order = order.ToList();
		}



		public Guid Id
		{
			get { return new Guid("{6E523A45-8C67-4a84-A4B5-DB7AB051C5A3}"); }
		}

		string IConfigurationSection.Code
		{
			get { return SectionCode; }
		}

		bool IConfigurationSection.HasSubsections()
		{
			return false;
		}

		IConfigurationSection[] IConfigurationSection.GetSubsections()
		{
			return new IConfigurationSection[] { };
		}

		void IConfigurationSection.Load(XElement data)
		{
			new SectionMapper<SchedulerSection>().Load(this, data);
		}

		void IConfigurationSection.Save(XElement data)
		{
			new SectionMapper<SchedulerSection>().Save(this, data);
		}
	}
}
