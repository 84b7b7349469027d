/*
 * A failure reply, carrying one of the ErrorCodes values as an integer.
 */
namespace SkyVuEngine.SkyVuNetwork.Client.Entities
{
    public class ErrorEntity : BaseEntity
    {
        public int ErrorCode { get; set; }
    }
}
