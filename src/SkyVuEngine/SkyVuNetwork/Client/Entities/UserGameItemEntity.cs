/*
 * A user's game item as a JSON entity, adding no properties to BaseEntity.
 */
namespace SkyVuEngine.SkyVuNetwork.Client.Entities
{
    public class UserGameItemEntity : BaseEntity
    {
    }
}
