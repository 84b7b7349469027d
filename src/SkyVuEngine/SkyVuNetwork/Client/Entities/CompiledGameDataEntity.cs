/*
 * Compiled game data as an entity; with no properties, it serializes to an empty JSON object.
 */
namespace SkyVuEngine.SkyVuNetwork.Client.Entities
{
    public class CompiledGameDataEntity : BaseEntity
    {
    }
}
