/*
 * A manager for custom game data; it holds BaseManager's proxy and game manager and adds no calls.
 */
using SkyVuEngine.Core;

namespace SkyVuEngine.SkyVuNetwork.Client.Managers
{
    public class CustomGameDataManager : BaseManager
    {
        public CustomGameDataManager(ISkyVuNetworkProxy proxy, GameManager gameManager) : base(proxy, gameManager)
        {
        }
    }
}
