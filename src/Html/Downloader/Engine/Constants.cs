/*
 * Shared static identifiers: three fixed Guids and one LogSource, created once when the class is
 * first used.
 */
using System;
using Draridex.Commons.Logging;

namespace Html.Downloader.Engine
{
	public static class Constants
	{
		public static readonly Guid UserCaptchaRecognitionControl = new Guid("{EE9BCB12-2B25-4ff2-A513-E10E6C59CACF}");
		public static readonly Guid DownloadHistoryLineId = new Guid("{4C059CAF-E518-4960-8E87-4460110ECAEF}");
// ReSharper disable InconsistentNaming
		public static readonly Guid UploadHistoryLineId = new Guid("{DFC1F770-6602-497e-A02D-69197A2A92C9}");
// ReSharper restore InconsistentNaming

		public static readonly LogSource Hostings = new LogSource("HST", "Hostings");
	}
}
