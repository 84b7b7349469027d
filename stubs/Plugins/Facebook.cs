// Stand-in for the Facebook sign-in plug-in: it holds the access token of the player's sign-in,
// empty until a caller sets it as a finished sign-in would. The sign-in itself is not rebuilt.
public class Facebook
{
    public static readonly Facebook instance = new Facebook();

    public string accessToken = string.Empty;
}
