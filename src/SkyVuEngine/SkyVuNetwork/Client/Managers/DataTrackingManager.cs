/*
 * Keeps when the player's session started, next to BaseManager's proxy and game manager. Nothing
 * here sets it, so it is DateTime.MinValue until a caller does.
 */
using System;

using SkyVuEngine.Core;

namespace SkyVuEngine.SkyVuNetwork.Client.Managers
{
    public class DataTrackingManager : BaseManager
    {
        /// <summary>
        /// When the player's current session started.
        /// </summary>
        public DateTime SessionStartTime { get; set; }

        public DataTrackingManager(ISkyVuNetworkProxy proxy, GameManager gameManager) : base(proxy, gameManager)
        {
        }
    }
}
