/*
 * Holds general settings: startup and add behaviour, the download destination folder, status
 * colouring and a captcha beep. The destination folder comes from one of two sources. One is a
 * folder the user defined, stored as a string in which empty means undefined. The other is a
 * default under the user's personal folder. Status strings from the constants map to colours only
 * while colouring is on.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using Draridex.Commons.Configuration;
using Draridex.Commons.Configuration.Mapping;

namespace MDownloader.Engine.Configuring
{
	public sealed class GeneralSection : IConfigurationSection
	{
		public const string SectionCode = "GENERAL";

		public const string Downloading = "DOWNLOADING";
		public const string Stopped = "STOPPED";
		public const string Finished = "FINISHED";
		public const string Failed = "FAILED";
		public const string Queued = "QUEUED";
		public const string Removed = "REMOVED";

		private string definedDestinationFolder;
		private bool resumeDownloadingAtStartup;
		private bool startDownloadingAddedItem;
		private bool colouring;
		private bool beepOnCaptcha;

		/// <summary>
		/// Colouring and beepOnCaptcha are not set here, so they keep their default of false.
		/// </summary>
		public GeneralSection()
		{
			definedDestinationFolder = string.Empty;
			resumeDownloadingAtStartup = true;
			startDownloadingAddedItem = false;
		}

		

		public bool ResumeDownloadingAtStartup
		{
			get { return resumeDownloadingAtStartup; }
			set { resumeDownloadingAtStartup = value; }
		}

		public bool StartDownloadingAddedItem
		{
			get { return startDownloadingAddedItem; }
			set { startDownloadingAddedItem = value; }
		}


		// Destination folder

		public bool IsDestinationFolderDefined()
		{
			return !string.IsNullOrEmpty(definedDestinationFolder);
		}

		public string GetDefinedDestinationFolder()
		{
			return definedDestinationFolder ?? string.Empty;
		}

		/// <summary>
		/// Creates the folder if it is missing, so calling this can create a directory as a side
		/// effect.
		/// </summary>
		public string GetDefaultDestinationFolder()
		{
			var personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			var folder = Path.Combine(personal, "MDownloader");

			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}

			return folder;
		}

		/// <summary>
		/// Example: after SetDestinationFolder(null) the defined folder is empty, so this falls
		/// back to the default folder.
		/// </summary>
		public string GetDestinationFolder()
		{
			if (IsDestinationFolderDefined())
			{
				return GetDefinedDestinationFolder();
			}
			
			return GetDefaultDestinationFolder();
		}

		public void ResetDestinationFolder()
		{
			definedDestinationFolder = string.Empty;
		}

		public void SetDestinationFolder(string path)
		{
			definedDestinationFolder = path ?? string.Empty;
		}



		// Colours

		public bool Colouring
		{
			get { return colouring; }
			set { colouring = value; }
		}

		/// <summary>
		/// The comparison is exact and case-sensitive: with colouring on, FINISHED gives Green and
		/// finished gives Empty. Stopped has no case and falls through to Empty, as does any
		/// unknown status.
		/// </summary>
		public Color GetColorForStatus(string status)
		{
			if (!colouring)
			{
				return Color.Empty;
			}

			switch (status)
			{
				case Downloading:
					return Color.LightGreen;
				
				case Failed:
					return Color.Red;

				case Finished:
					return Color.Green;

				case Queued:
					return Color.LightYellow;

				case Removed:
					return Color.Orange;
				
				default:
					return Color.Empty;
			}
		}



		public bool BeepOnCaptcha
		{
			get { return beepOnCaptcha; }
			set { beepOnCaptcha = value; }
		}


		public Guid Id
		{
			get { return new Guid("{2347C41D-1C65-4eae-AADB-EE98D3F6FC21}"); }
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
		/// A new mapper is created for each call; Load and Save use the same mapper type.
		/// </summary>
		void IConfigurationSection.Load(XElement data)
		{
			new SectionMapper<GeneralSection>().Load(this, data);
		}

		void IConfigurationSection.Save(XElement data)
		{
			new SectionMapper<GeneralSection>().Save(this, data);
		}
	}
}
