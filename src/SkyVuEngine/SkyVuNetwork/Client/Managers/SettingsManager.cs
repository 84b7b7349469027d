/*
 * A manager for settings; it holds BaseManager's proxy and game manager and adds no calls.
 */
using SkyVuEngine.Core;

namespace SkyVuEngine.SkyVuNetwork.Client.Managers
{
    public class SettingsManager : BaseManager
    {
        public SettingsManager(ISkyVuNetworkProxy proxy, GameManager gameManager, int newsFeedLimit) : base(proxy, gameManager)
        {
        }
    }
}
