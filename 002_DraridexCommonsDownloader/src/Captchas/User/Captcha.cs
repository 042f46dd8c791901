using System;

namespace Draridex.Commons.Downloader.Captchas.User
{
    /// <summary>
    /// A captcha waiting for the user's answer; no caller reads its members yet.
    /// </summary>
    public sealed class Captcha
    {
    }

    public sealed class CompletedEventArgs : EventArgs
    {
    }

    public sealed class TimedOutEventArgs : EventArgs
    {
    }
}
