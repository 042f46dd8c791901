/*
 * Registers a form as a Win32 clipboard viewer while its window handle exists and keeps the viewer
 * chain intact. The owning form must pass the WM_DRAWCLIPBOARD and WM_CHANGECBCHAIN messages it
 * receives to the two On methods. These forward the messages to the next viewer or update the
 * stored next handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MDownloader.Extensibility.Modules.LinksAdder.Engine
{
    internal sealed class ClipboardMonitor
    {
        public const int DrawClipboardMessage = 0x0308;
        public const int ChangeClipboardChainMessage = 0x030D;

        private IntPtr handle;
        private IntPtr next;

        [DllImport("User32.dll")]
        private static extern int SetClipboardViewer(int hWndNewViewer);
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        public ClipboardMonitor(Form owner)
        {
            // Hooking the handle events re-registers the window after its handle is recreated and
            // removes it from the chain before the handle goes away.
            owner.HandleCreated += delegate
                                   {
                                       Activate(owner.Handle);
                                   };
            owner.HandleDestroyed += delegate
                                     {
                                         Deactivate();
                                     };
        }

        public void OnDrawClipboardMessage(Message message)
        {
            SendMessage(next, message.Msg, message.WParam, message.LParam);
        }

        public void OnChangeClipboardChainMessage(Message message)
        {
            // When the window being removed is the one after this viewer, the new successor in
            // LParam replaces it; otherwise the notice is passed down the chain.
            if (message.WParam == next)
            {
                next = message.LParam;
            }
            else
            {
                SendMessage(next, message.Msg, message.WParam, message.LParam);
            }
        }

        private void Activate(IntPtr handle)
        {
            this.handle = handle;
            next = (IntPtr) SetClipboardViewer(this.handle.ToInt32());
        }

        private void Deactivate()
        {
            ChangeClipboardChain(handle, next);
        }
    }
}
