/*
 * Kinds of account a user signs in with, sent as AccountType 1 or 2.
 */
namespace SkyVu.Common.Enums
{
    public enum AccountTypes
    {
        Email = 1,
        Facebook = 2
    }
}
