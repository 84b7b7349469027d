/*
 * The current user's buddy lists and buddy requests in one reply, as GetBatchedUserData hands them
 * on.
 */
using System.Collections.Generic;

namespace SkyVuEngine.SkyVuNetwork.Client.Entities
{
    public class BatchedUserDataEntity : BaseEntity
    {
        public List<BuddyListEntity> BuddyLists { get; set; }

        public List<BuddyRequestEntity> BuddyRequests { get; set; }
    }
}
