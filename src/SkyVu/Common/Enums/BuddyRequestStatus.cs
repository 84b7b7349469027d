/*
 * States of a buddy request, sent as BuddyRequestStatusId 1 or 2.
 */
namespace SkyVu.Common.Enums
{
    public enum BuddyRequestStatus
    {
        Sent = 1,
        Accepted = 2
    }
}
