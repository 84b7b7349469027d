namespace SkyVuEngine.SkyVuNetwork.Client.Entities
{
    public class UserEntity : BaseEntity
    {
        public int UserId { get; set; }

        public string GamerTag { get; set; }

        /// <summary>
        /// The password when signing in or creating the user, the session token after log-in.
        /// </summary>
        public string Catalog { get; set; }

        public string DeviceSerial { get; set; }
    }
}
