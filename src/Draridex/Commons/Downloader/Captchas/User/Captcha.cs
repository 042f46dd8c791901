using System;
using System.Drawing;

namespace Draridex.Commons.Downloader.Captchas.User
{
    /// <summary>
    /// A captcha waiting for the user's answer: its image, who asks (the file's name and the
    /// site) and how long it waits.
    /// </summary>
    public sealed class Captcha
    {
        public Captcha(Image image, string name, string site, TimeSpan timeout)
        {
            Image = image;
            Name = name;
            Site = site;
            Timeout = timeout;
        }

        public Image Image { get; private set; }

        public string Name { get; private set; }

        public string Site { get; private set; }

        public TimeSpan Timeout { get; private set; }
    }

    public sealed class CompletedEventArgs : EventArgs
    {
        public CompletedEventArgs(Captcha captcha, string text)
        {
            Captcha = captcha;
            Text = text;
        }

        public Captcha Captcha { get; private set; }

        /// <summary>
        /// What the user typed.
        /// </summary>
        public string Text { get; private set; }
    }

    public sealed class TimedOutEventArgs : EventArgs
    {
        public TimedOutEventArgs(Captcha captcha)
        {
            Captcha = captcha;
        }

        public Captcha Captcha { get; private set; }
    }
}
