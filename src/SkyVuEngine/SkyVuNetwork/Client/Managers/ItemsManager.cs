using SkyVuEngine.Core;

namespace SkyVuEngine.SkyVuNetwork.Client.Managers
{
    public class ItemsManager : BaseManager
    {
        /// <summary>
        /// One of the player's game items.
        /// </summary>
        public class GameItem
        {
        }

        public ItemsManager(ISkyVuNetworkProxy proxy, GameManager gameManager) : base(proxy, gameManager)
        {
        }
    }
}
