/*
 * The app's tile agent: puts the free space of the device on the start tile through TileHelper,
 * which also (re)starts the periodic task of the agent's name.
 */
using System;
using dorriVan;
using wxNativeCOM;

namespace wPhoExplorerAgent
{
    public class ScheduledAgent
    {
        /// <summary>
        /// Name of the periodic task, as WMAppManifest.xml names the agent.
        /// </summary>
        public const string AgentName = "wPhoExplorerAgent";

        #region SetTile
        public static void SetTile()
        {
            try
            {
                StorageInfo s = default(StorageInfo);
                FileX.GetDiskFreeSpaceEx(ref s);
                string backContent = "Free: " + Storage.GetSizeAsString((long)s.FreeBytesAvailable) + Environment.NewLine +
                    "Total: " + Storage.GetSizeAsString((long)s.TotalNumberOfBytes);
                TileHelper.Set(Localization.AppResources.Title, ((int)s.FreePercentage).ToString() + "%", Localization.AppResources.Title, backContent, AgentName);
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }
        }
        #endregion // SetTile
    }
}
