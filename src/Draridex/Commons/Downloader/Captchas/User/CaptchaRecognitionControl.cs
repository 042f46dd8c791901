using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Aspects.WinForms.Synchronization;

namespace Draridex.Commons.Downloader.Captchas.User
{
    /// <summary>
    /// The pane where captchas wait for the user, in the order they came: it shows the first
    /// one's image and who asks, takes the answer (OK or Enter) and shows the next; a captcha
    /// whose time runs out leaves it. It counts those waiting and beeps on a new one when asked
    /// to. Workers call it from their threads.
    /// </summary>
    public class CaptchaRecognitionControl : UserControl, IMultiCaptchaControl
    {
        private readonly List<Captcha> captchas = new List<Captcha>();
        /// <summary>
        /// Each captcha's deadline is fixed when it is added, from its own Timeout; the timer
        /// compares against it.
        /// </summary>
        private readonly Dictionary<Captcha, DateTime> deadlines = new Dictionary<Captcha, DateTime>();
        private readonly Label lblWaiting = new Label();
        private readonly Label lblRequestor = new Label();
        private readonly PictureBox pbCaptcha = new PictureBox();
        private readonly TextBox tbAnswer = new TextBox();
        private readonly Button btnOk = new Button();
        private readonly Timer tmrTimeout = new Timer();
        private Captcha shown;

        public event EventHandler<CompletedEventArgs> Completed;
        public event EventHandler<TimedOutEventArgs> TimedOut;

        public CaptchaRecognitionControl()
        {
            lblWaiting.Dock = DockStyle.Top;
            lblRequestor.Dock = DockStyle.Top;
            lblRequestor.Height = 40;
            pbCaptcha.Dock = DockStyle.Top;
            pbCaptcha.Height = 60;
            pbCaptcha.SizeMode = PictureBoxSizeMode.Zoom;
            tbAnswer.Dock = DockStyle.Top;
            tbAnswer.KeyDown += OnAnswerKeyDown;
            btnOk.Dock = DockStyle.Top;
            btnOk.Text = "OK";
            btnOk.Click += OnOkClick;
            // Deadlines are checked once a second, so a captcha may stay up to about a second past
            // its timeout.
            tmrTimeout.Interval = 1000;
            tmrTimeout.Tick += OnTimeoutTick;
            // Docked to the top in reverse order: the last added stands highest.
            Controls.AddRange(new Control[] { btnOk, tbAnswer, pbCaptcha, lblRequestor, lblWaiting });
            // Starts in the empty state: answer and OK disabled, timer off, "No captcha is
            // waiting."
            ShowFirst();
        }

        public bool BeepOnCaptcha { get; set; }

        [MethodSynchronizer]
        public void AddCaptcha(Captcha captcha)
        {
            captchas.Add(captcha);
            deadlines[captcha] = DateTime.Now + captcha.Timeout;
            if (BeepOnCaptcha)
                System.Media.SystemSounds.Beep.Play();
            // The shown captcha changes only when the new one is first, so a half-typed answer
            // survives later arrivals.
            ShowFirst();
        }

        [MethodSynchronizer]
        public void RemoveCaptcha(Captcha captcha)
        {
            captchas.Remove(captcha);
            deadlines.Remove(captcha);
            ShowFirst();
        }

        private void OnAnswerKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Swallows the Enter so the text box does not get it, then answers as the OK
                // button does.
                e.SuppressKeyPress = true;
                btnOk.PerformClick();
            }
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            if (shown == null)
                return;
            // The captcha and the text are taken first because RemoveCaptcha moves to the next
            // captcha and clears the answer box.
            var captcha = shown;
            var text = tbAnswer.Text;
            // Removed before Completed is raised, so a handler already finds the next captcha
            // shown.
            RemoveCaptcha(captcha);
            if (Completed != null)
                Completed(this, new CompletedEventArgs(captcha, text));
        }

        private void OnTimeoutTick(object sender, EventArgs e)
        {
            // ToArray collects the expired ones before RemoveCaptcha changes the list being
            // walked. Every captcha past its deadline leaves, shown or not.
            foreach (var captcha in captchas.Where(x => deadlines[x] <= DateTime.Now).ToArray())
            {
                RemoveCaptcha(captcha);
                if (TimedOut != null)
                    TimedOut(this, new TimedOutEventArgs(captcha));
            }
        }

        private void ShowFirst()
        {
            var first = captchas.FirstOrDefault();
            // The answer and image are reset only when the first captcha changes. The count and
            // the enabled state are updated on every call.
            if (first != shown)
            {
                shown = first;
                tbAnswer.Clear();
                pbCaptcha.Image = first != null ? first.Image : null;
                lblRequestor.Text = first != null ? first.Site + " asks for " + first.Name + ":" : string.Empty;
            }
            tbAnswer.Enabled = btnOk.Enabled = first != null;
            tmrTimeout.Enabled = first != null;
            lblWaiting.Text = captchas.Count == 0 ? "No captcha is waiting." : captchas.Count + " captcha(s) waiting.";
        }
    }
}
