/*
 * A manager for clans; it holds BaseManager's proxy and game manager and adds no calls.
 */
using SkyVuEngine.Core;

namespace SkyVuEngine.SkyVuNetwork.Client.Managers
{
    public class ClanManager : BaseManager
    {
        public ClanManager(ISkyVuNetworkProxy proxy, GameManager gameManager) : base(proxy, gameManager)
        {
        }
    }
}
