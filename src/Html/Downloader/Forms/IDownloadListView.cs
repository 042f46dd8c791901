/*
 * Contract for a view of download entries: callers add, update and remove entries, register named
 * commands or menu builders and status colours, and assign groups, then listen for reorder and
 * selection-change events.
 */
using MDownloader.Engine.Common;
using Draridex.Commons.Extensions.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Html.Downloader.Forms
{
   public interface IDownloadListView
   {
      #region Data

      void AddItems(params DownloadEntry[] entries);
      /// <summary>
      /// The update argument is a flag set, so several parts, such as Name | Status, go in one
      /// call.
      /// </summary>
      void UpdateItems(DownloadEntryUpdate update, params DownloadEntry[] entries);
      void RemoveItems(params DownloadEntry[] entries);

      event EventHandler<DownloadEntryGroupEventArgs> Reordered;
      event EventHandler<EntryEventArgs> SelectionChanged;

      void RegisterCommand(string name, ICommand command);
      void RegisterCommand(string name, ICommandBuilder<ContextMenuStrip, ToolStripItem> builder);

      void RegisterColouring(IDictionary<DownloadStatus, Color> colouring);

      void SetGroups(GroupDescription[] groups);

      void SetGroup(DownloadEntry entry, GroupDescription group);

      #endregion
   }
}
