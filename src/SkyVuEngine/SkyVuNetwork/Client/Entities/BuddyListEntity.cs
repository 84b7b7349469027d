namespace SkyVuEngine.SkyVuNetwork.Client.Entities
{
    public class BuddyListEntity : BaseEntity
    {
        public int BuddyListId { get; set; }

        public int BigId { get; set; }

        public int SmallId { get; set; }

        /// <summary>
        /// The buddy's id, of BigId and SmallId the one that isn't the current user's.
        /// </summary>
        public int UserId { get; set; }

        public string BuddyGamerTag { get; set; }
    }
}
