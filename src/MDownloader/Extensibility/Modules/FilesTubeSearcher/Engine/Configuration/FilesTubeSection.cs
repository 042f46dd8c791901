/*
 * Defines a configuration section with the fixed code FILES_TUBE and a fixed Guid. It carries the
 * authentication method, a private key, a query limit and cache settings. The constructor sets the
 * defaults: anonymous, empty key, limit 30, cache enabled. Load and Save pass this instance and
 * the XElement to a new SectionMapper for the type. The section reports no subsections.
 */
using System;
using System.Xml.Linq;
using Draridex.Commons.Configuration;
using Draridex.Commons.Configuration.Mapping;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine.Configuration
{
	internal sealed class FilesTubeSection : IConfigurationSection
	{
		public const string SectionCode = "FILES_TUBE";
		public static readonly Guid SectionId = new Guid("{168F7203-7952-4087-8224-360B34E7ECC7}");

		private FilesTubeAuthenticationMethod authenticationMethod;
		private string privateKey;
		private int queryLimit;
		private FilesTubeCacheSettings cacheSettings;

		public FilesTubeSection()
		{
			this.authenticationMethod = FilesTubeAuthenticationMethod.Anonymous;
			this.privateKey = string.Empty;
			this.queryLimit = 30;
			// Cache is enabled by default here, although a bare FilesTubeCacheSettings starts
			// disabled.
			this.cacheSettings = new FilesTubeCacheSettings
			{
				IsEnabled = true
			};
		}

		public FilesTubeAuthenticationMethod AuthenticationMethod
		{
			get
			{
				return this.authenticationMethod;
			}
			set
			{
				this.authenticationMethod = value;
			}
		}

		public string PrivateAuthenticationKey
		{
			get
			{
				return this.privateKey;
			}
			set
			{
				this.privateKey = value;
			}
		}

		public int QueryLimit
		{
			get
			{
				return this.queryLimit;
			}
			set
			{
				this.queryLimit = value;
			}
		}

		/// <summary>
		/// There is no setter, so callers change the instance built in the constructor through its
		/// IsEnabled property.
		/// </summary>
		public FilesTubeCacheSettings CacheSettings
		{
			get
			{
				return this.cacheSettings;
			}
		}

		public Guid Id
		{
			get
			{
				return FilesTubeSection.SectionId;
			}
		}

		string IConfigurationSection.Code
		{
			get
			{
				return FilesTubeSection.SectionCode;
			}
		}

		bool IConfigurationSection.HasSubsections()
		{
			return false;
		}

		IConfigurationSection[] IConfigurationSection.GetSubsections()
		{
			// Returns an empty array rather than null, which matches HasSubsections returning
			// false.
			return new IConfigurationSection[0];
		}

		void IConfigurationSection.Load(XElement data)
		{
			// Each call creates a fresh mapper; no mapper state is kept between Load and Save.
			new SectionMapper<FilesTubeSection>().Load(this, data);
		}

		void IConfigurationSection.Save(XElement data)
		{
			new SectionMapper<FilesTubeSection>().Save(this, data);
		}
	}
}
