/*
 * Draws a debug login and buddy screen on every OnGUI pass from the current state of
 * SkyVuNetworkLogin, and registers itself at Start as that object's message displayer so errors
 * reach DisplayErrorMessage. Text typed into the fields is kept in this component's strings
 * between frames. Adding a buddy reports its outcome only to the console, and accepting a request
 * goes through SkyVuManager's user manager.
 */
using UnityEngine;

using SkyVu.Common.Enums;
using SkyVuEngine.Core;
using SkyVuEngine.SkyVuNetwork.Client.Entities;

/// <summary>
/// Debug screen drawn through immediate-mode GUI. It shows login and account creation while logged
/// out, and buddy adding, the buddy list and pending requests once logged in.
/// A message handed to DisplayErrorMessage takes the screen until its button is clicked.
/// </summary>
public class SkyvuNetworkLoginGUI : MonoBehaviour, IDisplayMessage
{
    private string _gamerTag;
    private string _password;
    private string _buddyGamerTag;
    private string _message;
    private string _messageButtonText;

    private void Awake()
    {
        _gamerTag = "";
        _password = "";
        _buddyGamerTag = "";
    }

    /// <summary>
    /// Handed in at Start, which a copy destroyed with its scene's SkyVuManager never reaches.
    /// </summary>
    private void Start()
    {
        SkyVuNetworkLogin.Instance.AssignMessageDislayer(this);
    }

    /// <summary>
    /// Stores the message for OnGUI; a second call before the button is clicked replaces the first,
    /// and a null message shows nothing.
    /// </summary>
    public void DisplayErrorMessage(string message, string buttonText)
    {
        _message = message;
        _messageButtonText = buttonText;
    }

    private void OnGUI()
    {
        // Returning early hides every other control while a message is up; clicking its button
        // clears the message, and the next OnGUI pass draws the normal screen.
        if (_message != null)
        {
            GUILayout.Label(_message);
            if (GUILayout.Button(_messageButtonText))
            {
                _message = null;
            }
            return;
        }

        if (!SkyVuNetworkLogin.Instance.LoggedIn)
        {
            GUILayout.Label("GamerTag:");
            _gamerTag = GUILayout.TextField(_gamerTag);

            GUILayout.Label("Password:");
            _password = GUILayout.TextField(_password);

            if (GUILayout.Button("Log In"))
            {
                SkyVuNetworkLogin.Instance.LoginUser(_gamerTag, _password);
            }

            if (GUILayout.Button("Create account"))
            {
                SkyVuNetworkLogin.Instance.CreateUser(_gamerTag, _password);
            }
        }
        else
        {
            GUILayout.Label("you are logged in!");

            if (GUILayout.Button("Log Out"))
            {
                SkyVuNetworkLogin.Instance.LogOut();
            }

            GUILayout.Label("Buddy:");
            _buddyGamerTag = GUILayout.TextField(_buddyGamerTag);
            if (GUILayout.Button("Add buddy"))
            {
                // Success and failure both only log, so the player sees no result on this screen.
                SkyVuNetworkLogin.Instance.AddBuddy(_buddyGamerTag, PrintStringMessage, PrintStringMessage);
            }

            GUILayout.Label("Buddies:");
            foreach (BuddyListEntity buddy in SkyVuNetworkLogin.Instance.BuddyList)
            {
                GUILayout.Label(buddy.BuddyGamerTag);
            }


            GUILayout.Label("Buddy Requests:");
            // Each pending request is a button labelled with the requester's tag. A click accepts
            // it only when its status is Sent; clicks on requests with any other status do
            // nothing, and the accept result is only logged.
            foreach (BuddyRequestEntity request in SkyVuNetworkLogin.Instance.BuddyRequests)
            {
                if (GUILayout.Button(request.RequesterGamerTag))
                {
                    if (request.BuddyRequestStatusId == (int)BuddyRequestStatus.Sent)
                    {
                        SkyVuManager.Instance.CurrentUserManager.UpdateBuddyRequest(request.BuddyRequestId, request.RequestedUserId, BuddyRequestStatus.Accepted, PrintStringMessage, PrintStringMessage);
                    }
                }
            }
        }       
    }

    private void PrintStringMessage(string message)
    {
        Debug.Log(message);
    }
}
