/*
 * Default settings for the expired order cleaner: run every five hours and also at startup, and
 * treat finished orders as expired after 30 days.
 */
using System;

namespace Agents.Pos.Core.Jobs.Configurations
{
    public sealed class ExpiredOrdersCleanerJobConfiguration : SimpleJobConfiguration
    {
        public ExpiredOrdersCleanerJobConfiguration()
        {
            JobInterval = new TimeSpan(5, 0, 0);
            DoWorkAtStartup = true;
            OrdersExpirationTime = TimeSpan.FromDays(30);
        }

        public TimeSpan OrdersExpirationTime { get; set; }
    }
}
