/*
 * Holds connection settings: how proxies are used, the proxy list and the acceleration options.
 * The constructor sets the defaults: direct connections only, no proxies, and acceleration on with
 * 2 connections and a threshold of 10. Load and Save pass the whole section to a SectionMapper for
 * XML. Proxies are copied in and out, while Acceleration hands out its live object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Draridex.Commons.Configuration;
using Draridex.Commons.Configuration.Mapping;

namespace MDownloader.Engine.Configuring
{
	public sealed class ConnectionsSection : IConfigurationSection
	{
		public const string SectionCode = "CONNECTIONS";



		private Preferences preferences;
		private List<ProxyDefinition> proxies;
		private AccelerationDefinition acceleration;


		public ConnectionsSection()
		{
			preferences = Preferences.OnlyDirectly;
			proxies = new List<ProxyDefinition>();
			acceleration = new AccelerationDefinition()
			{
				Enabled = true,
				SimultanueousConnection = 2,
				AccelerationThreshold = 10
			};
		}

		

		public Preferences ProxyPreferences
		{
			get { return preferences; }
			set { preferences = value; }
		}

		/// <summary>
		/// Returns a new array on each call; editing it does not change the section.
		/// </summary>
		public ProxyDefinition[] GetProxies()
		{
			return proxies.ToArray();
		}

		/// <summary>
		/// Copies the array into a new list, which replaces the old one. A null array makes ToList
		/// throw ArgumentNullException.
		/// </summary>
		public void SetProxies(ProxyDefinition[] proxies)
		{
			this.proxies = proxies.ToList();
		}

		/// <summary>
		/// There is no setter: callers change acceleration by editing the properties of this
		/// object, which the section keeps.
		/// </summary>
		public AccelerationDefinition Acceleration
		{
			get { return acceleration; }
		}


		public Guid Id
		{
			get { return new Guid("{E0FD387A-5901-4324-B6A2-F7714B882951}"); }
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


		/// <summary>
		/// A new mapper is created for each call, so the section holds no mapper state.
		/// </summary>
		void IConfigurationSection.Load(XElement data)
		{
			new SectionMapper<ConnectionsSection>().Load(this, data);
		}

		void IConfigurationSection.Save(XElement data)
		{
			new SectionMapper<ConnectionsSection>().Save(this, data);
		}



		public enum Preferences
		{
			OnlyDirectly,
			OnlyViaProxy,
			DirectlyAndViaProxy
		}

		public sealed class ProxyDefinition
		{
			private readonly string address;
			private readonly int port;
			private readonly string username;
			private readonly string password;


			public ProxyDefinition(string address, int port, string username, string password)
			{
				this.address = address;
				this.port = port;

				this.username = username;
				this.password = password;
			}


			public string Address
			{
				get { return address; }
			}

			public int Port
			{
				get { return port; }
			}


			/// <summary>
			/// True whenever a username is given, whether or not there is a password. An empty
			/// username counts as none.
			/// </summary>
			public bool IsAuthenticationRequired
			{
				get { return !string.IsNullOrEmpty(username); }
			}

			public string Username
			{
				get { return username; }
			}

			public string Password
			{
				get { return password; }
			}
		}

		/// <summary>
		/// A mutable holder whose fields start at false and 0 unless they are set.
		/// </summary>
		public sealed class AccelerationDefinition
		{
			private bool enabled;
			private int connections;
			private int threshold;


			public AccelerationDefinition()
			{
			}

			private AccelerationDefinition(bool enabled, int connections, int threshold)
			{
				this.enabled = enabled;
				this.connections = connections;
				this.threshold = threshold;
			}


			public bool Enabled
			{
				get { return enabled; }
				set { enabled = value; }
			}

			public int SimultanueousConnection
			{
				get { return connections; }
				set { connections = value; }
			}

			public int AccelerationThreshold
			{
				get { return threshold; }
				set { threshold = value; }
			}
		}
	}
}
