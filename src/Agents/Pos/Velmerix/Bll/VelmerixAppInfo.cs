/*
 * Application name and version. The version is the ProductVersion of the executing assembly's
 * file, read once when the class is first used.
 */
using System.Diagnostics;
using System.Reflection;

namespace Agents.Pos.Velmerix.Bll
{
    public static class VelmerixAppInfo
    {
        public const string AppName = "Velmerix";
        public static readonly string Version = GetVersion();

        static string GetVersion()
        {
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            var version = fileVersionInfo.ProductVersion;
            return version;
        }
    }
}
