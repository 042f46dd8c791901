using System;
using System.IO;
using Draridex.Commons.Diagnostics;

namespace MDownloader.Bootstrapping
{
    /// <summary>
    /// What the program is, and whether another copy runs: the first copy holds a lock on a file
    /// in its data folder for as long as it lives, which a second process can't take.
    /// </summary>
    public sealed class ApplicationInfoService : IApplicationInfoService, IDisposable
    {
        private readonly string name;
        private readonly Version version;
        private readonly string homepage;
        private readonly string lockFile;
        private FileStream lockStream;

        public ApplicationInfoService(string name, Version version, string homepage, string lockFile)
        {
            this.name = name;
            this.version = version;
            this.homepage = homepage;
            this.lockFile = lockFile;
        }

        public string GetName()
        {
            return name;
        }

        public Version GetVersion()
        {
            return version;
        }

        public string GetHomepageLink()
        {
            return homepage;
        }

        public bool IsAnotherInstanceRun()
        {
            if (lockStream != null)
                return false;
            var stream = new FileStream(lockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                stream.Lock(0, 1);
            }
            catch (IOException)
            {
                stream.Dispose();
                return true;
            }
            lockStream = stream;
            return false;
        }

        public void Dispose()
        {
            if (lockStream != null)
            {
                lockStream.Dispose();
                lockStream = null;
            }
        }
    }
}
