using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Draridex.Commons.Downloader.Captchas.User
{
    /// <summary>
    /// The pane where captchas wait for the user; it lists those waiting and beeps on a new one
    /// when asked to.
    /// </summary>
    public class CaptchaRecognitionControl : UserControl, IMultiCaptchaControl
    {
        private readonly List<Captcha> captchas = new List<Captcha>();
        private readonly Label lblWaiting = new Label();

        public event EventHandler<CompletedEventArgs> Completed;
        public event EventHandler<TimedOutEventArgs> TimedOut;

        public CaptchaRecognitionControl()
        {
            lblWaiting.Dock = DockStyle.Top;
            lblWaiting.Text = "No captcha is waiting.";
            Controls.Add(lblWaiting);
        }

        public bool BeepOnCaptcha { get; set; }

        public void AddCaptcha(Captcha captcha)
        {
            captchas.Add(captcha);
            if (BeepOnCaptcha)
                System.Media.SystemSounds.Beep.Play();
            ShowCount();
        }

        public void RemoveCaptcha(Captcha captcha)
        {
            captchas.Remove(captcha);
            ShowCount();
        }

        private void ShowCount()
        {
            lblWaiting.Text = captchas.Count == 0 ? "No captcha is waiting." : captchas.Count + " captcha(s) waiting.";
        }
    }
}
