namespace SkyVuEngine.Core
{
    /// <summary>
    /// Shows the player a message with a button that dismisses it.
    /// </summary>
    public interface IDisplayMessage
    {
        void DisplayErrorMessage(string message, string buttonText);
    }
}
