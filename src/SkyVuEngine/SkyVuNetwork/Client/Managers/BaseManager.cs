using SkyVuEngine.Core;

namespace SkyVuEngine.SkyVuNetwork.Client.Managers
{
    /// <summary>
    /// A manager calls the service through the proxy on behalf of the game manager's game.
    /// </summary>
    public abstract class BaseManager
    {
        protected readonly ISkyVuNetworkProxy _proxy;
        protected readonly GameManager _gameManager;

        protected BaseManager(ISkyVuNetworkProxy proxy, GameManager gameManager)
        {
            _proxy = proxy;
            _gameManager = gameManager;
        }
    }
}
