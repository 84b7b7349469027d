/*
 * A manager for sale offers; it holds BaseManager's proxy and game manager and adds no calls.
 */
using SkyVuEngine.Core;

namespace SkyVuEngine.SkyVuNetwork.Client.Managers
{
    public class SaleOfferManager : BaseManager
    {
        public SaleOfferManager(ISkyVuNetworkProxy proxy, GameManager gameManager) : base(proxy, gameManager)
        {
        }
    }
}
