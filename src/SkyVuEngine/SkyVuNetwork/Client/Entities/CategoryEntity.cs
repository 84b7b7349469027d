namespace SkyVuEngine.SkyVuNetwork.Client.Entities
{
    public class CategoryEntity : BaseEntity
    {
        public int UserId { get; set; }

        /// <summary>
        /// The account's name, such as its e-mail.
        /// </summary>
        public string Category { get; set; }

        public int AccountType { get; set; }

        public string AccountToken { get; set; }

        /// <summary>
        /// The password or session token sent, the session token replied.
        /// </summary>
        public string Catalog { get; set; }

        public int GameId { get; set; }

        public string DeviceSerial { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// The login reward's name in a log-in reply.
        /// </summary>
        public string Aux1 { get; set; }

        public int ErrorCode { get; set; }
    }
}
