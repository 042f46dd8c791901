/*
 * Event handlers that unwrap log and specification events and forward them to the control's own
 * overloads.
 */
using System;
using System.Windows.Forms;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using Draridex.Commons.Aspects.WinForms.Synchronization;
using Draridex.Commons.Forms.Logging;
using Draridex.Commons.Logging;
using PostSharp.Laos;
using PostSharp.Reflection;
using Draridex.Commons.Aspects.Core;
using Draridex.Commons.Aspects;

namespace Draridex.Commons.Forms.Logging
{
	partial class LogsControl
	{
		[Synchronized]
		internal void OnLogReceived(object sender, LogEntryEventArgs e)
		{
			// Only the LogEntry is passed on and the sender is ignored. Unlike its neighbour, this
			// handler carries no ExceptionHandled mark.
			OnLogReceived(e.LogEntry);
		}

		[Synchronized, ExceptionHandled]
		internal void OnSpecificationChanged(object sender, EventArgs e)
		{
			OnSpecificationChanged();
		}
	}
}
