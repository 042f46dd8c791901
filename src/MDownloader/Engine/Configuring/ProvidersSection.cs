/*
 * Keeps an ordered list of provider Guids and a flag that says whether that order is in force; the
 * flag starts false. Setting the order turns the flag on, and disabling only clears the flag and
 * keeps the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Draridex.Commons.Configuration;
using Draridex.Commons.Configuration.Mapping;

namespace MDownloader.Engine.Configuring
{
	public sealed class ProvidersSection : IConfigurationSection
	{
		public const string SectionCode = "PROVIDERS";


		private List<Guid> order = new List<Guid>();
		private bool orderEnabled;


		public Guid[] GetProvidersPriority()
		{
			return order.ToArray();
		}

		public void SetProvidersPriority(Guid[] order)
		{
			this.order = order.ToList();
			this.orderEnabled = true;
		}

		/// <summary>
		/// Returns the zero-based index in the stored order, or -1 when the provider is absent:
		/// with order [A, B], B gives 1 and C gives -1. The enabled flag is ignored.
		/// </summary>
		public int GetPosition(Guid provider)
		{
			return order.IndexOf(provider);
		}



		public bool IsProvidersPriorityEnabled()
		{
			return orderEnabled;
		}

		public void DisableProvidersPriority()
		{
			orderEnabled = false;
		}



		public Guid Id
		{
			get { return new Guid("{ADA94CAA-3492-4ebc-B0B5-86AE7F4DC94D}"); }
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
			return new IConfigurationSection[] {};
		}


		void IConfigurationSection.Load(XElement data)
		{
			new SectionMapper<ProvidersSection>().Load(this, data);
		}

		void IConfigurationSection.Save(XElement data)
		{
			new SectionMapper<ProvidersSection>().Save(this, data);
		}
	}
}
