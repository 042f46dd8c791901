/*
 * Builds the configuration from four sections, creating and registering each one in the
 * constructor, and identifies it by a fixed Guid. The fields are never reassigned, so the
 * properties return the same instances that were passed to RegisterSection.
 */
using System;
using Draridex.Commons.Configuration;
using MDownloader.Engine.Configuring;

namespace Html.Downloader.Engine.Configuring
{
	public sealed class Configuration : ConfigurationBase
	{
		private GeneralSection general;
		private ConnectionsSection connections;
		private SchedulerSection scheduler;
		private ProvidersSection providers;


		public Configuration()
		{
			general = new GeneralSection();
			connections = new ConnectionsSection();
			scheduler = new SchedulerSection();
			providers = new ProvidersSection();

			RegisterSection(general);
			RegisterSection(connections);
			RegisterSection(scheduler);
			RegisterSection(providers);
		}


		public GeneralSection General
		{
			get { return general; }
		}

		public ConnectionsSection Connections
		{
			get { return connections; }
		}

		public SchedulerSection Scheduler
		{
			get { return scheduler; }
		}

		public ProvidersSection Providers
		{
			get { return providers; }
		}


		/// <summary>
		/// Returns the same Guid on every call.
		/// </summary>
		protected override Guid GetId()
		{
			return new Guid("{80B96CA3-17B1-497a-8863-0B411A68B012}");
		}
	}
}
