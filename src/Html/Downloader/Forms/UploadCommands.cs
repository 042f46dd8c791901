/*
 * String names for upload-list actions; several values equal those in DownloadCommands, so the
 * string alone does not show which set it came from.
 */
using MDownloader.Engine.Common;
using System.Windows.Forms;

namespace Html.Downloader.Forms
{
   public static class UploadCommands
   {
      public const string CreateTask = "CREATE_TASK";
      public const string ShowDetails = "SHOW_DETAILS";
      public const string Start = "START";
      public const string Stop = "STOP";
      public const string Remove = "REMOVE";
      public const string RemoveFinished = "REMOVE_FINISHED";
   }
}
