/*
 * A manager for leader boards; it holds BaseManager's proxy and game manager and adds no calls.
 */
using SkyVuEngine.Core;

namespace SkyVuEngine.SkyVuNetwork.Client.Managers
{
    public class LeaderBoardsManager : BaseManager
    {
        public LeaderBoardsManager(ISkyVuNetworkProxy proxy, GameManager gameManager) : base(proxy, gameManager)
        {
        }
    }
}
