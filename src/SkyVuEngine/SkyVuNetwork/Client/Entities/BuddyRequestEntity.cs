/*
 * A buddy request: CreateBuddy sends only RequestedUserId, and UpdateBuddyRequest also sends the
 * request's id and new status.
 */
namespace SkyVuEngine.SkyVuNetwork.Client.Entities
{
    public class BuddyRequestEntity : BaseEntity
    {
        public int BuddyRequestId { get; set; }

        public int RequestedUserId { get; set; }

        public string RequesterGamerTag { get; set; }

        public int BuddyRequestStatusId { get; set; }
    }
}
