/*
 * String names for the actions a download list can offer, one constant per action, for code that
 * identifies commands by name.
 */
using MDownloader.Engine.Common;
using System.Windows.Forms;

namespace Html.Downloader.Forms
{
   public static class DownloadCommands
   {
      /// <summary>
      /// The values are unique within this class, but SHOW_DETAILS, START, STOP, REMOVE and
      /// REMOVE_FINISHED also appear in UploadCommands, so the string alone does not tell the two
      /// sets apart.
      /// </summary>
      public const string OpenFile = "OPEN_FILE";
      public const string OpenFolder = "OPEN_FOLDER";
      public const string ShowDetails = "SHOW_DETAILS";
      public const string SaveOutputAs = "SAVE_OUTPUT_AS";
      public const string RelocateOutputTo = "RELOCATE_OUTPUT_TO";
      public const string ClearOutputProgress = "CLEAR_OUTPUT_PROGRESS";
      public const string Start = "START";
      public const string StartAll = "START_ALL";
      public const string Stop = "STOP";
      public const string StopAll = "STOP_ALL";
      public const string SetPriority = "SET_PRIORITY";
      public const string Rename = "RENAME";
      public const string MergeTo = "MERGE_TO";
      public const string CopyLink = "COPY_LINK";
      public const string OpenLink = "OPEN_LINK";
      public const string ShowLogs = "SHOW_LOGS";
      public const string Remove = "REMOVE";
      public const string RemoveSource = "REMOVE_SOURCE";
      public const string RemoveFinished = "REMOVE_FINISHED";
   }
}
