/*
 * Defines a single shared log source tagged for module management.
 */
using Draridex.Commons.Logging;

namespace MDownloader.Extensibility.Core
{
    public static class Constants
    {
        public static readonly LogSource LogSource = new LogSource("MODULES", "Module manager");
    }
}
