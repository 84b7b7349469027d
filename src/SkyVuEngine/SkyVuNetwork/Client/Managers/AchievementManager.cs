/*
 * A manager for achievements; it holds the proxy and game manager from BaseManager and adds no
 * calls.
 */
using SkyVuEngine.SkyVuNetwork.Client.Entities;
using SkyVuEngine.Core;

namespace SkyVuEngine.SkyVuNetwork.Client.Managers
{
    public class AchievementManager : BaseManager
    {
        public AchievementManager(ISkyVuNetworkProxy proxy, GameManager gameManager, UserEntity user) : base(proxy, gameManager)
        {
        }
    }
}
