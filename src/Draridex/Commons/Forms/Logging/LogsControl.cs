/*
 * Shows log entries from a logging service in a list view and keeps the list current. Initialize
 * stores the service and sources and subscribes to new entries. It then copies the sources and
 * tags into the filter specification and fills the list through the filter engine, and any later
 * change to the limit, sources or tags refills it. Each incoming entry is checked against the same
 * specification, appended at the bottom, and old rows are trimmed in batches. Menu commands are
 * bound in OnLoad with the values held at that moment, and the entry subscription is dropped when
 * the handle is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Draridex.Commons;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using Draridex.Commons.Aspects.WinForms.Synchronization;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Forms.Logging.Commands;
using Draridex.Commons.Logging;
using ColumnHeader=System.Windows.Forms.ColumnHeader;

namespace Draridex.Commons.Forms.Logging
{
	/// <summary>
	/// Lists log entries that pass the filter specification and adds new ones live. Initialize must
	/// be called before the control loads.
	/// </summary>
	public class LogsControl : UserControl, IExceptionHandler
	{
		/// <summary>
		/// Used for full refills through GetLogs and for single-entry checks through IsValid, so
		/// both paths filter by the same specification.
		/// </summary>
		private readonly LogFilterEngine engine;
		/// <summary>
		/// The one specification for this control. It is also handed to the Show command, and its
		/// change events, attached in Initialize, drive Fill.
		/// </summary>
		private readonly LogFilterSpecification specification;
		private LogSource[] sources = new LogSource[0];
		/// <summary>
		/// Null until Initialize runs.
		/// </summary>
		private ILoggingManager service;

		public LogsControl()
		{
			this.InitializeComponent();
			this.lvLogs.Spring(this.chContent);
			this.engine = new LogFilterEngine();
			this.specification = new LogFilterSpecification();
			// In design mode the specification keeps its defaults and the menu state is not read.
			if (this.IsDesignMode())
			{
				return;
			}
			// The Autoscroll menu item starts checked in InitializeComponent, so auto-scrolling
			// starts on.
			this.specification.AutoScroll = this.ctxMainAutoscroll.Checked;
			this.specification.LogLimit = 100;
		}

		protected override void OnLoad(EventArgs e)
		{
			if (!this.IsDesignMode())
			{
				// The commands receive the service and sources current at load time. If Initialize
				// has not run yet, they get a null service and an empty source array.
				this.ctxMain.Bind(this.lvLogs.ToSelector(), this.ctxMainCopy, new CopyCommandBuilder(this.FindForm(), this.lvLogs, service, this.sources, this.specification.GetTags()));
				this.ctxMain.Bind(this.lvLogs.ToSelector(), this.ctxMainShow, new ShowCommandBuilder(this.FindForm(), this.sources, this.specification));
				this.ctxMain.Bind(this.lvLogs.ToSelector(), this.ctxMainDetails, new ShowDetails(this.FindForm(), this.lvLogs));
				this.ctxMain.Bind(this.lvLogs.ToSelector(), this.ctxMainSaveAttachment, new SaveAttachmentCommandBuilder(this.FindForm(), this.lvLogs, service, this.sources));
				this.ctxMain.Bind(this.lvLogs.ToSelector(), this.ctxMainSaveAllAs, new SaveAsCommand(this.FindForm(), this.lvLogs, service, this.sources, this.specification.GetTags()));
				this.ctxMain.Bind(this.lvLogs.ToSelector(), this.ctxMainOpenAttachment, new OpenAttachmentCommandBuilder(this.FindForm(), this.lvLogs, service, this.sources));
				this.lvLogs.BindDefaultAction(this.ctxMainDetails);
				// Rows are oldest-first, so the last row is the newest.
				if (this.specification.AutoScroll && (this.lvLogs.Items.Count > 0))
				{
					this.lvLogs.Items.OfType<ListViewItem>().Last<ListViewItem>().EnsureVisible();
				}
			}
			// base.OnLoad runs after the binding, so handlers of the Load event see the commands
			// already bound.
			base.OnLoad(e);
		}

		/// <summary>
		/// Synchronized locks on this instance, so Initialize, OnHandleDestroyed and OnLogReceived
		/// do not run at the same time on one control.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Initialize(ILoggingManager service, LogSource[] sources, LogTag[] tags)
		{
			this.service = service;
			this.sources = sources;
			// This handler is removed in OnHandleDestroyed.
			this.service.NewEntry += this.OnLogReceived;
			// Sources and tags are added before the change handlers are attached, so adding them
			// does not refill per item. Fill runs once at the end.
			this.specification.AddSources(sources);
			this.specification.AddTags(tags);
			this.specification.AutoScrollChanged += this.OnSpecificationAutoScrollChanged;
			this.specification.LogLimitChanged += this.OnSpecificationChanged;
			this.specification.SourceAdded += this.OnSpecificationChanged;
			this.specification.SourceRemoved += this.OnSpecificationChanged;
			this.specification.TagAdded += this.OnSpecificationChanged;
			this.specification.TagRemoved += this.OnSpecificationChanged;
			this.Fill();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected override void OnHandleDestroyed(EventArgs e)
		{
			// The service is null if Initialize was never called.
			if (!this.IsDesignMode() && (this.service != null))
			{
				this.service.NewEntry -= this.OnLogReceived;
			}
			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// The three values fill the Date, Thread and Content columns in that order.
		/// </summary>
		private ListViewItem BuildItem(LogEntry entry)
		{
			// Tag keeps the entry with its row.
			return new ListViewItem(new string[] { entry.Date.ToString(), entry.Thread.ToString(), entry.Content }) { Tag = entry };
		}

		private void OnSpecificationAutoScrollChanged(object sender, EventArgs e)
		{
		}

		[ExceptionHandled, MethodSynchronizer(MethodSynchronizerMode.Invoke)]
		private void OnSpecificationChanged(object sender, EventArgs e)
		{
			this.Fill();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		[MethodSynchronizer(MethodSynchronizerMode.Invoke)]
		private void OnLogReceived(object sender, LogEntryEventArgs e)
		{
			// Every exception in the body is caught and dropped, so none reaches the code that
			// raised NewEntry.
			try
			{
				// Live entries are checked for source and tags here, whereas Fill leaves source
				// filtering to the service call.
				if (!this.Disposing && this.engine.IsValid(this.specification, e.Entry))
				{
					ListViewItem item = this.BuildItem(e.Entry);
					this.lvLogs.Items.Add(item);
					// Trimming is done in batches. With a limit of 100, reaching 120 rows removes
					// the oldest 40, leaving 80. With a limit of 0, nothing is removed.
					if (this.specification.LogLimit*12/10 <= this.lvLogs.Items.Count)
					{
						// The rows are copied to an array first, because items are removed while
						// looping.
						foreach (var oldest in this.lvLogs.Items.OfType<ListViewItem>().Take((this.specification.LogLimit*4/10)).ToArray<ListViewItem>())
						{
							// Integer division truncates. With a limit of 5 the threshold is 6
							// rows and 2 are removed, leaving 4. With a limit of 1 or 2 the batch
							// size is 0.
							this.lvLogs.Items.Remove(oldest);
						}
					}
					// AutoScroll is read for each entry, so toggling the menu takes effect on the
					// next entry without a refill.
					if (this.specification.AutoScroll)
					{
						item.EnsureVisible();
					}
				}
			} catch {}
		}

		/// <summary>
		/// Wired to the Autoscroll item's Click in InitializeComponent.
		/// </summary>
		private void OnAutoScrollChanged(object sender, EventArgs e)
		{
			// Checked is read after CheckOnClick has toggled it.
			this.specification.AutoScroll = this.ctxMainAutoscroll.Checked;
		}

		/// <summary>
		/// With a limit of 3 and five matching entries stored in date order d1 to d5, GetLogs
		/// returns d5, d4, d3. The date sort keeps that order, and the reverse shows d3, d4, d5
		/// from top to bottom.
		/// </summary>
		private void Fill()
		{
			// This keeps the newest LogLimit entries by date, then reverses them so the newest
			// sits at the bottom, as in OnLogReceived.
			IEnumerable<ListViewItem> newestFirst = from entry in (this.engine.GetLogs(this.specification, this.service)).OrderByDescending<LogEntry, DateTime>(delegate(LogEntry entry) { return entry.Date; }) select this.BuildItem(entry);
			ListViewItem[] rows = newestFirst.Take<ListViewItem>(this.specification.LogLimit).Reverse<ListViewItem>().ToArray<ListViewItem>();
			// Suspending layout avoids a redraw between Clear and AddRange.
			this.lvLogs.SuspendLayout();
			this.lvLogs.Items.Clear();
			this.lvLogs.Items.AddRange(rows);
			this.lvLogs.ResumeLayout();
		}

		[MethodSynchronizer]
		void IExceptionHandler.Handle(Exception ex)
		{
			// Shows only the exception's message, with the containing form's caption as the title.
			MessageBox.Show(this, ex.Message, this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		protected override void Dispose(bool disposing)
		{
			// ctxMain was created with this container, so disposing the container also disposes
			// the context menu.
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the Date, Thread and Content columns and a context menu whose Autoscroll item
		/// starts checked and toggles on click.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lvLogs = new Draridex.Commons.Forms.FlickerlessListView();
			this.chContent = new System.Windows.Forms.ColumnHeader();
			this.ctxMain = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.ctxMainCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.ctxMainShow = new System.Windows.Forms.ToolStripMenuItem();
			this.ctxMainDetails = new System.Windows.Forms.ToolStripMenuItem();
			this.ctxMainSaveAllAs = new System.Windows.Forms.ToolStripMenuItem();
			this.ctxMainSaveAttachment = new System.Windows.Forms.ToolStripMenuItem();
			this.ctxMainOpenAttachment = new System.Windows.Forms.ToolStripMenuItem();
			this.ctxMainAutoscroll = new System.Windows.Forms.ToolStripMenuItem();
			ColumnHeader columnHeader1 = new System.Windows.Forms.ColumnHeader();
			ColumnHeader columnHeader2 = new System.Windows.Forms.ColumnHeader();
			System.Windows.Forms.ToolStripSeparator toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			System.Windows.Forms.ToolStripSeparator toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.ctxMain.SuspendLayout();
			this.SuspendLayout();
			columnHeader1.Text = "Date";
			columnHeader1.Width = 120;
			columnHeader2.Text = "Thread";
			columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			columnHeader2.Width = 50;
			toolStripSeparator1.Name = "ctxMainSep01";
			toolStripSeparator1.Size = new System.Drawing.Size(164, 6);
			toolStripSeparator2.Name = "ctxMainSep02";
			toolStripSeparator2.Size = new System.Drawing.Size(164, 6);
			this.lvLogs.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.lvLogs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvLogs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { columnHeader1, columnHeader2, this.chContent });
			this.lvLogs.ContextMenuStrip = this.ctxMain;
			this.lvLogs.FullRowSelect = true;
			this.lvLogs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvLogs.Location = new System.Drawing.Point(0, 0);
			this.lvLogs.MultiSelect = false;
			this.lvLogs.Name = "lvLogs";
			this.lvLogs.Size = new System.Drawing.Size(570, 219);
			this.lvLogs.TabIndex = 1;
			this.lvLogs.UseCompatibleStateImageBehavior = false;
			this.lvLogs.View = System.Windows.Forms.View.Details;
			this.chContent.Text = "Content";
			this.chContent.Width = 370;
			this.ctxMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.ctxMainCopy, this.ctxMainShow, this.ctxMainDetails, toolStripSeparator1, this.ctxMainSaveAllAs, this.ctxMainSaveAttachment, this.ctxMainOpenAttachment, toolStripSeparator2, this.ctxMainAutoscroll });
			this.ctxMain.Name = "ctxMain";
			this.ctxMain.Size = new System.Drawing.Size(168, 192);
			this.ctxMainCopy.Name = "ctxMainCopy";
			this.ctxMainCopy.Size = new System.Drawing.Size(167, 22);
			this.ctxMainCopy.Text = "Copy";
			this.ctxMainShow.Name = "ctxMainShow";
			this.ctxMainShow.Size = new System.Drawing.Size(167, 22);
			this.ctxMainShow.Text = "Show";
			this.ctxMainDetails.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
			this.ctxMainDetails.Name = "ctxMainDetails";
			this.ctxMainDetails.Size = new System.Drawing.Size(167, 22);
			this.ctxMainDetails.Text = "Details...";
			this.ctxMainSaveAllAs.Name = "ctxMainSaveAllAs";
			this.ctxMainSaveAllAs.Size = new System.Drawing.Size(167, 22);
			this.ctxMainSaveAllAs.Text = "Save all as...";
			this.ctxMainSaveAttachment.Name = "ctxMainSaveAttachment";
			this.ctxMainSaveAttachment.Size = new System.Drawing.Size(167, 22);
			this.ctxMainSaveAttachment.Text = "Save attachment";
			this.ctxMainOpenAttachment.Name = "ctxMainOpenAttachment";
			this.ctxMainOpenAttachment.Size = new System.Drawing.Size(167, 22);
			this.ctxMainOpenAttachment.Text = "Open attachment";
			this.ctxMainAutoscroll.Checked = true;
			this.ctxMainAutoscroll.CheckOnClick = true;
			this.ctxMainAutoscroll.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ctxMainAutoscroll.Name = "ctxMainAutoscroll";
			this.ctxMainAutoscroll.Size = new System.Drawing.Size(167, 22);
			this.ctxMainAutoscroll.Text = "Autoscroll";
			this.ctxMainAutoscroll.Click += new System.EventHandler(this.OnAutoScrollChanged);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lvLogs);
			this.Name = "LogsControl";
			this.Size = new System.Drawing.Size(570, 219);
			this.ctxMain.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Rows carry their LogEntry in Tag, set by BuildItem.
		/// </summary>
		private FlickerlessListView lvLogs;
		private ColumnHeader chContent;
		private ContextMenuStrip ctxMain;
		private ToolStripMenuItem ctxMainCopy;
		private ToolStripMenuItem ctxMainSaveAttachment;
		private ToolStripMenuItem ctxMainSaveAllAs;
		private ToolStripMenuItem ctxMainShow;
		private ToolStripMenuItem ctxMainAutoscroll;
		private ToolStripMenuItem ctxMainOpenAttachment;
		private ToolStripMenuItem ctxMainDetails;
		private System.ComponentModel.IContainer components;
	}
}
