using System;

namespace Draridex.Commons.Downloader.Captchas.User
{
    /// <summary>
    /// User interface for entering several captchas, raising an event when each one is completed or
    /// times out.
    /// </summary>
    public interface IMultiCaptchaControl
    {
        event EventHandler<CompletedEventArgs> Completed;
        event EventHandler<TimedOutEventArgs> TimedOut;
        void AddCaptcha(Captcha captcha);
        void RemoveCaptcha(Captcha captcha);
    }
}
