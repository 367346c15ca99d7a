/*
 * Reads the cash server's system info and stores a freshly built TerminalInfo in the shared
 * VelmeRixCommon.TerminalInfo. It combines fixed vendor and product names with the restaurant
 * code, server version, print page width and plugin version.
 */
using System;
using System.Collections.Generic;

using Agents.Pos.Common.DataProvider;
using Agents.Pos.Velmerix.Bll;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Bll.Helpers;
using Agents.TinyWorker;

using Guard = Dawn.Guard;
using Module.Rk7XmlInterface.Client.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Model;
using System.Diagnostics;
using Module.Rk7XmlInterface.Client.Dto.Request;

namespace Agents.Pos.Velmerix.Rk.Bll.Jobs
{
    public class RefreshTerminalInfoJob : IJob
    {
        readonly IDataProvider<Rk7SystemInfo> rk7GetSystemInfoDataProvider;
        private readonly RkAppSettings settings;

        public RefreshTerminalInfoJob(
            IDataProvider<Rk7SystemInfo> rk7GetSystemInfoDataProvider,
            RkAppSettings settings)
        {
            this.rk7GetSystemInfoDataProvider = rk7GetSystemInfoDataProvider;
            this.settings = settings;
        }

        public JobResult Do()
        {
            try
            {
                // The static is assigned only after GetTerminalInfo returns. A failure therefore
                // leaves the previous value in place and is reported as an error result instead of
                // being thrown.
                VelmeRixCommon.TerminalInfo = GetTerminalInfo();
                return JobResult.Info("Done");
            }
            catch (Exception ex)
            {
                return JobResult.Error("Error refresh terminal info, Exception[" + ex.GetType().Name + "], Message[" + ex.Message + "], Stack trace[" + ex.StackTrace + "]");
            }
        }

        public TerminalInfo GetTerminalInfo()
        {
            // Blocks on the asynchronous provider call. GetTerminalInfo is public, so it can also
            // be called directly without updating the shared value.
            var systemInfo = rk7GetSystemInfoDataProvider.GetDataAsync().GetAwaiter().GetResult();
            return new TerminalInfoBuilder()
                .WithVendor("UCS")
                .WithRestaurantId(systemInfo.RestaurantCode.ToString())
                .WithProductVersion(systemInfo.CashServerVersion)
                .WithTapeWidth(settings.Print.PageWidth)
                .WithProduct("RKeeper7")
                .WithPluginVersion(VelmeRixCommon.VelmeRixVersion)
                .Build();
        }
    }
}
