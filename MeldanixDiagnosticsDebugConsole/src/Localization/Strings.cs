using Meldanix.Diagnostics.DebugConsole.Properties;

namespace Meldanix.Localization
{
    /// <summary>
    /// Looks up the console's STR_ strings, which live in Properties/Resources.resx.
    /// </summary>
    internal static class Strings
    {
        public static string GetString(string key)
        {
            return Resources.ResourceManager.GetString(key, Resources.Culture);
        }
    }
}
