/*
 * Marker attribute that makes ModuleService instantiate the class as a module manager.
 */
using System;

namespace MDownloader.Extensibility.Core
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ModuleAttribute : Attribute
    {
    }
}
