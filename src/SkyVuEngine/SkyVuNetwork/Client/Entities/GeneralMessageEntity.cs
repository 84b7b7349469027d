namespace SkyVuEngine.SkyVuNetwork.Client.Entities
{
    public class GeneralMessageEntity : BaseEntity
    {
        public int UserId { get; set; }

        /// <summary>
        /// The session token.
        /// </summary>
        public string Catalog { get; set; }

        public string DeviceSerial { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// The serialized entity that the call is about, if any.
        /// </summary>
        public string Message { get; set; }
    }
}
