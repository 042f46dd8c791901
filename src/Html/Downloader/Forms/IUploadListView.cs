/*
 * Contract for a view of upload entries that matches the download view but has no reorder event
 * and no status colouring; entries are added, updated by flag set, removed and grouped.
 */
using MDownloader.Engine.Common;
using Draridex.Commons.Extensions.Commands;
using System;
using System.Windows.Forms;

namespace Html.Downloader.Forms
{
   public interface IUploadListView
   {
      #region Data

      void AddItems(params UploadEntry[] entries);
      void UpdateItems(UploadEntryUpdate update, params UploadEntry[] entries);
      void RemoveItems(params UploadEntry[] entries);

      event EventHandler<UploadEntryEventArgs> SelectionChanged;

      void RegisterCommand(string name, ICommand command);
      void RegisterCommand(string name, ICommandBuilder<ContextMenuStrip, ToolStripItem> builder);

      void SetGroups(GroupDescription[] groups);

      void SetGroup(UploadEntry entry, GroupDescription group);

      #endregion
   }
}
