/*
 * The address of a service and whether it is called with GET rather than POST, as
 * ServiceLookup.GetServiceUrl builds it.
 */
namespace SkyVuEngine.SkyVuNetwork.Client
{
    public class ServiceRequest
    {
        public string URI { get; set; }

        public bool IsGetMethod { get; set; }
    }
}
