namespace SkyVu.Common.Enums
{
    /// <summary>
    /// The service's failures, all negative, so that a reply can tell them from ids and counts.
    /// </summary>
    public enum ErrorCodes
    {
        ParseError = -1,
        Processor_UserDoesNotExist = -2,
        Get_UserDoesNotExist = -3,
        Account_InvalidCat = -4,
        Account_GamerTagTaken = -5,
        Account_EmailTaken = -6
    }
}
