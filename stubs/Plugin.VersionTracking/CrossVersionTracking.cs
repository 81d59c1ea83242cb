// Stand-in for the package Xam.Plugin.VersionTracking (not served here): it reports the version of
// the running app, read from the entry assembly.
using System.Reflection;

namespace Plugin.VersionTracking
{
    public static class CrossVersionTracking
    {
        public static VersionTracking Current { get; } = new VersionTracking();
    }

    public class VersionTracking
    {
        public string CurrentVersion => (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version?.ToString();
    }
}
