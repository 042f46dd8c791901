// Stand-in for the hosting sites rapidshare.com, megaupload.com and uploading.com (and their
// subdomains, such as www.), in the protocol their providers speak.
using System.Net;

namespace Sites
{
    internal static class Hosting
    {
        public static readonly string[] Sites = { "rapidshare.com", "megaupload.com", "uploading.com" };

        /// <summary>
        /// PHASE 2 (issue 9): the protocol the hosting providers speak is being designed; it goes here.
        /// To come: a download serves the file of data/hosting/SITE/ with Range, an upload stores the
        /// file and serves it back at the link it returns, a missing file is a 404. Until then every
        /// request is answered 501.
        /// Data already there: data/hosting/SITE/ID/NAME, the file that the catalogs and feeds link as
        /// http://rapidshare.com/files/ID/NAME, http://www.megaupload.com/?d=ID and
        /// http://uploading.com/files/ID/NAME/ (their links to IDs with no folder are dead links).
        /// </summary>
        public static void Serve(HttpListenerContext context, string site)
        {
            Program.Send(context, 501, "text/plain", site + ": the hosting protocol is not in the stand-in yet.");
        }
    }
}
