using System;

namespace Draridex.Commons.Diagnostics
{
    /// <summary>
    /// Tells what the running program is: its name, version and homepage, and whether another
    /// copy of it is already running.
    /// </summary>
    public interface IApplicationInfoService
    {
        string GetName();

        Version GetVersion();

        string GetHomepageLink();

        bool IsAnotherInstanceRun();
    }
}
