namespace SkyVu.Common.Enums
{
    /// <summary>
    /// The service's calls. ServiceLookup sends those named Get..., and TimeStamp, as GET requests.
    /// </summary>
    public enum Services
    {
        TimeStamp,
        UserLogin,
        ValidLogin,
        LoginUserOAuth,
        CreateUser,
        CreateAccount,
        GetUser,
        GetUserIdByCategory,
        CreateBuddy,
        UpdateBuddyRequest,
        DeleteBuddyList,
        GetBuddyList,
        GetBuddyRequests,
        GetBatchedUserData
    }
}
