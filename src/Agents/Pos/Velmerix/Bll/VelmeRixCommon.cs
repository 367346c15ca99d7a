/*
 * Process-wide defaults and state: vendor and product names, this assembly's file version, a
 * settable TerminalInfo that starts as TerminalInfo.Default, and a shared lock object for order
 * state.
 */
using System.Diagnostics;
using System.Reflection;

namespace Agents.Pos.Velmerix.Bll
{
    public static class VelmeRixCommon
    {
        public const string DefaultVendor = "UCS";

        public const string DefaultProduct = "RKeeper7";

        public static string VelmeRixVersion { get; } = FileVersionInfo.GetVersionInfo(typeof(VelmeRixCommon).Assembly.Location).FileVersion;

        public static TerminalInfo TerminalInfo { get; set; } = TerminalInfo.Default;
        public static object OrderStateLockAnchor { get; } = new object();
    }
}
