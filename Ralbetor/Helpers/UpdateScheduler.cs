/*
 * Runs update checks on demand or at most once per seven days via a stored timestamp; both paths
 * pass isManualCheck as true to a new UpdateService.
 */
using System;
using System.Threading.Tasks;

using Microsoft.Maui.Storage;
using Ralbetor.Services;

namespace Ralbetor.Helpers
{
    public static class UpdateScheduler
    {
        private const string LastCheckKey = "LastUpdateCheck";

        public static async Task ScheduleWeeklyUpdateAsync()
        {
            var lastCheck = Preferences.Get(LastCheckKey, DateTime.MinValue);
            // With no stored value, DateTime.MinValue makes the gap huge, so the first run always
            // checks.
            if ((DateTime.Now - lastCheck).TotalDays >= 7)
            {
                var updateService = new UpdateService();
                await updateService.CheckForUpdatesAsync(true, false);
                Preferences.Set(LastCheckKey, DateTime.Now);
            }
        }

        public static async Task ManualCheckAsync(bool isInitialDownload = false)
        {
            var updateService = new UpdateService();
            await updateService.CheckForUpdatesAsync(true, isInitialDownload);
        }
    }
}
