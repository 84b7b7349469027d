/*
 * Handles player sign-in, account creation, buddy lists and sign-out against the SkyVu services,
 * and keeps the results in a process-wide singleton. Each login route (gamer tag, user id, email,
 * Facebook token, stored credentials) reaches the server through SkyVuManager's CurrentUserManager
 * and then goes through LoginRequestCompleted or LoginRequestFailed. A successful login goes
 * through CompleteSuccessfulLogin, which saves credentials to PlayerPrefs and requests batched
 * buddy data before raising UserLoggedInEvent. The PlayerPrefs keys written here are the ones
 * AutoLogin reads back on a later run, and LogOut wipes them all. Failures are reported through
 * OnError and the int-carrying events as ErrorCodes values parsed from the server text.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using SkyVuEngine.SkyVuNetwork.Client.Managers;
using SkyVuEngine.SkyVuNetwork.Client.Entities;

using SkyVu.Common.Enums;
using SkyVu.Common;

using System.Xml.Serialization;
using System.Linq;

using SkyVuEngine.Core;

/// <summary>
/// Two user records are kept in step: this class's _userEntity and SkyVuManager's CurrentUser. Most
/// login steps write the same gamer tag, id or Catalog to both, so a change to one usually needs
/// the matching change to the other.
/// </summary>
public class SkyVuNetworkLogin
{
	#region Declarations

	public event Action OnCreateAccountSuccess;
	/// <summary>
	/// A failure message containing this text, compared in lower case, is replaced by an empty
	/// string in LoginRequestFailed so it is not parsed as an entity.
	/// </summary>
	private const string COULD_NOT_RESOLVE_HOST = "could not resolve host";
	#region Events
	/// <summary>
    /// Defines a delegate for handling a Error event
    /// </summary>
    public delegate void OnErrorHandler(SkyVuNetworkLogin sender, ErrorCodesArgs e);
	
    /// <summary>
    /// An event when there's an error.
    /// </summary>
    public event OnErrorHandler OnError;
	public event Action UserLoggedInEvent;
	public event Action UserLoggedOutEvent;
	public event Action UserGeneratedFailureEvent;
	/// <summary>
	/// Raised with the final ErrorCode of a failed attempt, or ErrorCodes.ParseError when nothing
	/// numeric could be read.
	/// </summary>
	public event Action<int> LoginRequestFailedEvent;
	/// <summary>
	/// Raised after every login response, including successful ones, with the entity's ErrorCode,
	/// or ParseError if the JSON did not yield an entity.
	/// </summary>
	public event Action<int> LoginRequestCompletedEvent;
	public event Action<string> GameItemUpdateEvent;
	#endregion

    private bool _loggedIn;
    /// <summary>
    /// Holds the gamer tag, user id and Catalog; on the password login paths Catalog is set to the
    /// password the player typed.
    /// </summary>
    private UserEntity _userEntity;
    private List<BuddyListEntity> _buddyList;
    private List<BuddyRequestEntity> _buddyRequest;
    private List<int> _buddyListUserIds;
    private List<string> _onlineBuddyGamertags;
    private List<string> _onlineClanGamertags;

    private List<UserGameItemEntity> _userGameItemEntities;
    private Dictionary<string, ItemsManager.GameItem> _userGameItems;
    private Dictionary<string, int> _userConsumables;
    private List<int> _userMessageBans;
    /// <summary>
    /// Set only by LoginUserEmail; CompleteSuccessfulLogin falls back to it as the gamer tag when
    /// none is known.
    /// </summary>
    private string _userEmail;
    /// <summary>
    /// Must be assigned through AssignMessageDislayer before any method that checks reachability or
    /// handles service errors, since it is dereferenced with no null check.
    /// </summary>
    private IDisplayMessage _messageDisplayer;

	#endregion

	#region Singleton
    private static SkyVuNetworkLogin _instance;
    public static SkyVuNetworkLogin Instance
    {
        get
        {
			// Built on first access; with the constructor private, this is the only way to get an
			// instance.
			_instance = _instance ?? new SkyVuNetworkLogin();
            return _instance;
        }
    }
    
	private SkyVuNetworkLogin()
	{
		_loggedIn = false;
		_userEntity = new UserEntity ();
		_buddyListUserIds = new List<int>();
		_onlineBuddyGamertags = new List<string>();
		_onlineClanGamertags = new List<string>();

		_userGameItemEntities = new List<UserGameItemEntity> ();
		_userGameItems = new Dictionary<string, ItemsManager.GameItem> ();
		_userConsumables = new Dictionary<string, int> ();

		_userMessageBans = new List<int>();
	
		_buddyList = new List<BuddyListEntity> ();
        _buddyRequest = new List<BuddyRequestEntity>();

	}
    #endregion
	#region Properties
    public bool LoggedIn { get { return _loggedIn; } }
    public List<String> OnlineBuddyGamertags{ get { return _onlineBuddyGamertags; } }
    public List<String> OnlineClanGamertags{ get { return _onlineClanGamertags; } }
    public Dictionary<string, ItemsManager.GameItem> UserGameItems{ get { return _userGameItems; } }
    public UserEntity CurrentUser {get { return _userEntity;} }
    public string Email { get { return _userEmail;}}
	public List<int> UserMessageBans { get { return _userMessageBans;} }
    
    /// <summary>
    /// Filled from the login response's Aux1 field, either in LoginRequestCompleted or by the extra
    /// UserLogin call in AutoLogin.
    /// </summary>
    public string LoginRewardName { get { return _loginRewardName;} set { _loginRewardName = value;} }
    private string _loginRewardName;

    public List<BuddyListEntity> BuddyList { get { return _buddyList;} }
    public List<BuddyRequestEntity> BuddyRequests { get { return _buddyRequest;} }
    public Action UpdatedBuddyRequestList;

    #endregion

	public void AssignMessageDislayer(IDisplayMessage messageDisplayer)
	{
		_messageDisplayer = messageDisplayer;
	}

	#region Login Functions
	/// <summary>
	/// Resolves the gamer tag to a user record first, then continues with the user-id overload
	/// using the same password. A missing user reports Processor_UserDoesNotExist as its numeric
	/// string so LoginRequestFailed can parse it back.
	/// </summary>
	public void LoginUser(string gamerTag, string password)
	{
		if (!CheckInternetReachability())
		{
			return;
		}

		_userEntity.GamerTag = gamerTag;
		_userEntity.Catalog = password;

		SkyVuManager.Instance.CurrentUserManager.GetUser(gamerTag, SkyVuNetworkProxy.Instance, 
		                                                 userEntity => 
		      {
													      if (userEntity == null)
													      {
														    Debug.LogError("User does not exist.");
														    LoginRequestFailed(((int)ErrorCodes.Processor_UserDoesNotExist).ToString());
													      }
			                                                else
													      {
															// The fetched record replaces the manager's current
															// user before the id-based login runs.
															SkyVuManager.Instance.CurrentUserManager.CurrentUser = userEntity;

															LoginUser(userEntity.UserId, password);
													      }
		                                                }, 
		                                                message => 
		      {
														   	Debug.Log("failed to get user: " + message);
															LoginRequestFailed(message);
		                                                });
	}

	/// <summary>
	/// Sends the id and password to LoginUser_SkyVu; the raw response goes to LoginRequestCompleted
	/// on success and to LoginRequestFailed otherwise.
	/// </summary>
	public void LoginUser(int userId, string password)
	{
		if (!CheckInternetReachability())
		{
			return;
		}
				
		_userEntity.Catalog = password;

		SkyVuManager.Instance.CurrentUserManager.LoginUser_SkyVu(
			userId, 
			password, 
			json => 
			{
				SkyVuManager.Instance.CurrentUserManager.CurrentUser.UserId = userId;

	            LoginRequestCompleted(json); 
            }, 
			json => 
			{
	            LoginRequestFailed(json);
            });
	}

    /// <summary>
    /// Looks up the user id for an email-type account, then logs in by id. The email is kept so it
    /// can serve as the gamer tag later. LoginRequestFailed is passed directly as the lookup's
    /// failure handler.
    /// </summary>
    public void LoginUserEmail(string email, string password)
    {
        if (!CheckInternetReachability())
        {
            return;
        }

        _userEmail = email;
        _userEntity.Catalog = password;

        SkyVuManager.Instance.CurrentUserManager.GetUserIdByCategory(AccountTypes.Email, 
                                                                     userId =>
                                                      {  

                                                                          if (userId.HasValue)
                                                                          {
                                                                             LoginUser(userId.Value, password); 
                                                                          }
                                                                          else
                                                                          {
                                                                              // The code is sent as digits, e.g. "-12" style text,
                                                                              // so the failure path reads it with Parsers.ParseInt
                                                                              // like a server error.
                                                                              LoginRequestFailed(((int)ErrorCodes.Get_UserDoesNotExist).ToString());
                                                                          }

                                              }, LoginRequestFailed, email);
    }

	/// <summary>
	/// Both Facebook overloads log in with the current Facebook access token and empty extra
	/// fields. They differ only in identifying the user by email or by id.
	/// </summary>
	public void LoginUserFacebook(string email)
	{
		if (!CheckInternetReachability())
		{
			return;
		}

		SkyVuManager.Instance.CurrentUserManager.LoginUser_OAuth(
			email,
			Facebook.instance.accessToken,
			AccountTypes.Facebook,
			string.Empty,
			string.Empty,
			LoginUserFacebookSuccess,
			LoginRequestFailed);
	}

    public void LoginUserFacebook(int userId)
    {
        if (!CheckInternetReachability())
        {
            return;
        }

        SkyVuManager.Instance.CurrentUserManager.LoginUser_OAuth(
            userId,
            Facebook.instance.accessToken,
            AccountTypes.Facebook,
            string.Empty,
            string.Empty,
            LoginUserFacebookSuccess,
            LoginRequestFailed);
    }
	
	/// <summary>
	/// Restores a session from PlayerPrefs and returns true if a login was started or resumed. It
	/// checks reachability directly, so being offline returns false with no message shown. The true
	/// result means the attempt began, not that it succeeded.
	/// </summary>
	public bool AutoLogin()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return false;
		}

		int userId = PlayerPrefs.GetInt ("ObmeLorUserId");
        string serverCat = PlayerPrefs.GetString("ObmeLorServerCat");
		string gamerTag = PlayerPrefs.GetString("ObmeLorUserName");
		string cat = PlayerPrefs.GetString("ObmeLorUserCat");
		
		// Without a saved server Catalog, the stored id, user Catalog and gamer tag are all needed
		// to log in again. For example, id 0 or an empty stored Catalog returns false.
		if (string.IsNullOrEmpty(serverCat))
		{
			if (userId > 0 && !string.IsNullOrEmpty(cat) && !string.IsNullOrEmpty(gamerTag))
			{
				SkyVuManager.Instance.CurrentUserManager.CurrentUser.GamerTag = gamerTag;
				CurrentUser.GamerTag = gamerTag;

				// Uses the stored user Catalog as the password for the ordinary id login.
				LoginUser (userId, cat);
				return true;
			}
			else
			{
				return false;
			}
		}
		else
        {
			// With a saved server Catalog, the session is restored locally and treated as logged
			// in right away, before the server is contacted.
			SkyVuManager.Instance.CurrentUserManager.CurrentUser.GamerTag = gamerTag;
            SkyVuManager.Instance.CurrentUserManager.CurrentUser.Catalog = serverCat;
            SkyVuManager.Instance.CurrentUserManager.CurrentUser.UserId = userId;
			_userEntity.Catalog = cat;

			CompleteSuccessfulLogin();

			var category = new CategoryEntity 
			{
				DeviceSerial = SkyVuManager.Instance.DeviceSerial,
				Version = SkyVuManager.Instance.GameVersion,
				AccountType = (int)AccountTypes.Email,
				GameId = (int)SkyVuManager.Instance.Game,
				Catalog = SkyVuManager.Instance.CurrentUserManager.CurrentUser.Catalog,
				AccountToken = SkyVuManager.Instance.CurrentUserManager.CurrentUser.Catalog,
				UserId = SkyVuManager.Instance.CurrentUserManager.CurrentUser.UserId
			};

			// This UserLogin call is made only to refresh LoginRewardName. It has no failure
			// handler, so an error leaves the reward name unchanged.
			SkyVuNetworkProxy.Instance.CallService(Services.UserLogin, category, json => 
			{
				var result = SkyVuNetworkProxy.Instance.GetEntity<CategoryEntity>(json);
				if(result != null)
				{
					LoginRewardName = result.Aux1;
				}
			}, null);

            return true;
		}
	}
	#endregion

	#region private functions
	/// <summary>
	/// Interprets a login response in three cases. A negative ErrorCode is a rejection. A non-empty
	/// Catalog is a session token, which is saved and completes the login. Anything else has its
	/// code re-derived by parsing the raw JSON as an integer.
	/// </summary>
	private void LoginRequestCompleted(string json)
	{
		CategoryEntity loginEnt = SkyVuNetworkProxy.Instance.GetEntity<CategoryEntity>(json);
		
		if (loginEnt != null)
		{
			if(loginEnt.ErrorCode < 0)
			{
				ErrorCodesArgs errorArgs = new ErrorCodesArgs();
				
				errorArgs.ec = (ErrorCodes)loginEnt.ErrorCode;
				
				if (OnError != null)
					OnError(this, errorArgs);

				Debug.Log ("Could not log in: " + (ErrorCodes)loginEnt.ErrorCode);
			}
			else if(!string.IsNullOrEmpty(loginEnt.Catalog))
			{
				Debug.Log ("Logged in with valid token");

				// Saving the server Catalog is what lets AutoLogin take its resume branch on the
				// next run.
				PlayerPrefs.SetString("ObmeLorServerCat", loginEnt.Catalog);

				SkyVuManager.Instance.CurrentUserManager.CurrentUser.Populate(json);

				LoginRewardName = loginEnt.Aux1;

				CompleteSuccessfulLogin();
			}
			else
			{
				int? i = Parsers.ParseInt (json);

				// Example: a response of "-5" that yields an entity with no Catalog gets ErrorCode
				// -5; unparseable text gets ParseError.
				loginEnt.ErrorCode = i == null ? (int)ErrorCodes.ParseError : i.Value;
				Debug.Log ("error: " + i);
			}
		}

		if(LoginRequestCompletedEvent != null)
		{
			LoginRequestCompletedEvent(loginEnt != null ? loginEnt.ErrorCode : (int)ErrorCodes.ParseError);
		}
		
		Debug.Log("login request completed: " + json);
	}
	/// <summary>
	/// OnError is raised first, using the code parsed from the untouched message. The code for
	/// LoginRequestFailedEvent comes afterwards from an ErrorEntity, or, if that does not populate,
	/// from the number in the text or from a CategoryEntity's ErrorCode.
	/// </summary>
	private void LoginRequestFailed(string json)
	{		
		ErrorCodesArgs errorArgs = new ErrorCodesArgs ();
		int? parsedCode = Parsers.ParseInt(json);
		errorArgs.ec = (ErrorCodes)(parsedCode ?? (int)ErrorCodes.ParseError);

		if (OnError != null) {
			OnError(this, errorArgs);
		}

		if(json.ToLower().Contains(COULD_NOT_RESOLVE_HOST))
		{
			json = string.Empty;
		}

		// Any failure clears the logged-in flag, even if an earlier session had set it.
		_loggedIn = false;
        ErrorEntity errorEnt = new ErrorEntity();

        if (!errorEnt.Populate(json))
        {
            int? i = Parsers.ParseInt(json);
            errorEnt.ErrorCode = i == null ? (int)ErrorCodes.ParseError : i.Value;

            CategoryEntity category = new CategoryEntity();
            if(category.Populate(json))
            {
                errorEnt.ErrorCode = category.ErrorCode;
            }

            ErrorCodes errCode = (ErrorCodes)errorEnt.ErrorCode;

            // Clearing the stored user Catalog stops AutoLogin from retrying with it, because
            // AutoLogin needs a non-empty value there when no server Catalog is saved.
            if(errCode == ErrorCodes.Account_InvalidCat)
            {
				PlayerPrefs.SetString("ObmeLorUserCat", string.Empty);
				Debug.Log("Cleared Cat");
            }
        }

        if (LoginRequestFailedEvent != null)
        {
            LoginRequestFailedEvent(errorEnt.ErrorCode);        
		}
	}
	
	/// <summary>
	/// Common end point of every successful login. It copies the manager's user id into
	/// _userEntity, marks the session logged in and saves the gamer tag, Catalog and id to
	/// PlayerPrefs. It then starts two asynchronous requests: one replaces the gamer tag with the
	/// server's, and one loads user data and raises UserLoggedInEvent.
	/// </summary>
	public void CompleteSuccessfulLogin()
	{
        _userEntity.UserId = SkyVuManager.Instance.CurrentUserManager.CurrentUser.UserId;

        SkyVuManager.Instance.CurrentUserManager.CurrentUser.DeviceSerial = SkyVuManager.Instance.DeviceSerial;

		_loggedIn = true;

		if (!string.IsNullOrEmpty (_userEntity.GamerTag))
		{
			PlayerPrefs.SetString ("ObmeLorUserName", _userEntity.GamerTag);
		}
		
		if (!string.IsNullOrEmpty (_userEntity.Catalog))
		{
			PlayerPrefs.SetString ("ObmeLorUserCat", _userEntity.Catalog);
		}

		if(_userEntity.UserId > 0)
		{
			PlayerPrefs.SetInt ("ObmeLorUserId", _userEntity.UserId);
		}

		// This runs after the PlayerPrefs writes, so an email used as the gamer tag is not saved
		// here. SetGamerTag saves the server's tag once GetCurrentUserGamerTag returns.
		if (string.IsNullOrEmpty (_userEntity.GamerTag))
		{
			_userEntity.GamerTag = _userEmail; //Email used to make a userName
			SkyVuManager.Instance.CurrentUserManager.CurrentUser.GamerTag = _userEmail;
		}


		GetCurrentUserGamerTag ();

		RequestUserData();
	}

	/// <summary>
	/// If the response does not populate a UserEntity, nothing further happens: no event is raised
	/// and the session stays as it was.
	/// </summary>
	private void LoginUserFacebookSuccess(string json)
    {
        UserEntity ent = new UserEntity();
        
        if (ent.Populate(json))
        {
            _userEntity.GamerTag = ent.GamerTag;
            _userEntity.UserId = ent.UserId;

			SkyVuManager.Instance.CurrentUserManager.CurrentUser.GamerTag = ent.GamerTag;
			SkyVuManager.Instance.CurrentUserManager.CurrentUser.UserId = ent.UserId;
			SkyVuManager.Instance.CurrentUserManager.CurrentUser.DeviceSerial = SkyVuManager.Instance.DeviceSerial;
            
			CompleteSuccessfulLogin();
        }
    }

	/// <summary>
	/// The callback gets true on a valid session and false on a service error, after
	/// HandleServiceError has run. When offline it returns early and the callback is not invoked.
	/// </summary>
	public void CheckValidLogin(Action<bool> callback = null)
	{
		if (!CheckInternetReachability())
		{
			return;
		}

		SkyVuNetworkProxy.Instance.CallService (Services.ValidLogin, 
			new GeneralMessageEntity
            {
                UserId = SkyVuManager.Instance.CurrentUserManager.CurrentUser.UserId,
                Catalog = SkyVuManager.Instance.CurrentUserManager.CurrentUser.Catalog,
                DeviceSerial = SkyVuManager.Instance.DeviceSerial,
                Version = SkyVuManager.Instance.GameVersion
            },
			json => 
			{
				if(callback != null)
				{
					callback(true);
				}
			}, message =>
			{
				HandleServiceError(message);

				if(callback != null)
				{
					callback(false);
				}
			});
	}

	/// <summary>
	/// Creates an account with random credentials. For example, the gamer tag is "anon" plus the
	/// first 20 characters of a GUID string, which includes three hyphens, for 24 characters in
	/// total. The email uses 7 GUID characters.
	/// </summary>
	public void GenerateUser()
	{
        var gamerTag = "anon" + Guid.NewGuid().ToString().Substring(0, 20);
        var email = "anonymous_" + Guid.NewGuid().ToString().Substring(0, 7) + "@obmelor.example";
        var password = Guid.NewGuid().ToString().Substring(0, 20);
        CreateUser(gamerTag, email, password, HandleGenerateUserSuccess, HandleGenerateUserFailure);
    }

    private void HandleGenerateUserSuccess(string json)
    {
        // Stores 0 under "AnonymousUser" before completing the login.
        PlayerPrefs.SetInt("AnonymousUser", 0);

        CompleteSuccessfulLogin();
    }

    private void HandleGenerateUserFailure(string json)
    {
        if(UserGeneratedFailureEvent != null)
        {
            UserGeneratedFailureEvent();
        }
    }

	/// <summary>
	/// Creates the user, then makes a generated email-type account and logs in. A creation failure
	/// is only logged; no event or OnError is raised.
	/// </summary>
	public void CreateUser(string gamerTag, string password)
	{
		if (!CheckInternetReachability())
		{
			return;
		}

		_userEntity.GamerTag = gamerTag;
		_userEntity.Catalog = password;

		SkyVuManager.Instance.CurrentUserManager.CreateUser(gamerTag, password, 
		                  (string message) => 
                          {
                              SuccessfulCreateUser(message, AccountTypes.Email);
                          }, 
		                  (int message) => 
                          {
                              Debug.LogError(message);
                          }
		);
	}

    /// <summary>
    /// LoginRequestCompleted is combined ahead of the caller's success delegate, so the login
    /// response is interpreted first and the caller's handler runs second. With a null
    /// successCallback, only LoginRequestCompleted remains.
    /// </summary>
    public void CreateUser(string gamerTag, string email, string password, Action<string> successCallback = null, Action<string> failureCallback = null)
	{
		if (!CheckInternetReachability())
		{
			return;
		}

		_userEntity.GamerTag = gamerTag;
		_userEntity.Catalog = password;

        successCallback = LoginRequestCompleted + successCallback;
		SkyVuManager.Instance.CurrentUserManager.CreateUser(gamerTag, password, 
		                  (string message) => 
                          {
                              SuccessfulCreateUser(message, email, AccountTypes.Email, successCallback, failureCallback);

                          }, 
		                  (int message) => 
                          {
                                ErrorCodesArgs errorArgs = new ErrorCodesArgs ();
                                errorArgs.ec = (ErrorCodes)message;

                                if (OnError != null)
                                    OnError(this, errorArgs);

                                if(failureCallback != null)
                                {
                                    failureCallback(message.ToString());
                                }
		                  }
		);
	}

	/// <summary>
	/// Raises OnCreateAccountSuccess before the account exists. It takes the new user id from the
	/// creation response, creates the account under an address built from GetUniqueUserID, and on a
	/// numeric reply logs in with the manager's current Catalog.
	/// </summary>
	private void SuccessfulCreateUser(string json, AccountTypes accountType)
    {
		if(OnCreateAccountSuccess != null)
		{
			OnCreateAccountSuccess();
		}

		SkyVuManager.Instance.CurrentUserManager.CurrentUser.UserId = (int)Parsers.ParseInt (json);

		SkyVuManager.Instance.CurrentUserManager.CreateAccount(
			GetUniqueUserID() + "@obmelor.example",
			accountType,
			SkyVuManager.Instance.CurrentUserManager.CurrentUser.UserId.ToString(),
			(int message) => 
			{
				Debug.Log(message);
			
				if (Parsers.ParseInt(message) != null)
				{
					LoginUser(
                        SkyVuManager.Instance.CurrentUserManager.CurrentUser.UserId, 
						SkyVuManager.Instance.CurrentUserManager.CurrentUser.Catalog);
				}
				else
				{
					Debug.Log("failed to login = " + message);
				}
			},
			(int message) => 
			{
				Debug.Log(message);
			});
	}
	
    /// <summary>
    /// Same flow as the two-argument version but with the caller's email and no
    /// OnCreateAccountSuccess. It logs in through LoginUser_SkyVu directly, with successCallback as
    /// the success handler, and sends non-numeric or failed replies to failureCallback.
    /// </summary>
    private void SuccessfulCreateUser(string json, string email, AccountTypes accountType, Action<string> successCallback, Action<string> failureCallback = null)
    {
         SkyVuManager.Instance.CurrentUserManager.CurrentUser.UserId = (int)Parsers.ParseInt (json);

		SkyVuManager.Instance.CurrentUserManager.CreateAccount(
            email,
            accountType,
			SkyVuManager.Instance.CurrentUserManager.CurrentUser.UserId.ToString(),
			(int message) => 
			{
				if (Parsers.ParseInt(message) != null)
				{
                    SkyVuManager.Instance.CurrentUserManager.LoginUser_SkyVu(
                        SkyVuManager.Instance.CurrentUserManager.CurrentUser.UserId, 
                        SkyVuManager.Instance.CurrentUserManager.CurrentUser.Catalog,
                        successCallback,
                        LoginRequestFailed);
				}
				else
				{
                    if(failureCallback != null)
                    {
                        failureCallback(message.ToString());
                    }

					Debug.Log("failed to login = " + message);
				}
			},
			(int message) => 
			{
                if(failureCallback != null)
                {
                    failureCallback(message.ToString());
                }

				Debug.Log(message);
			});
    }

	/// <summary>
	/// Keeps the part of a GUID before the first hyphen, i.e. 8 hex digits, and adds a suffix.
	/// Example: "1a2b3c4d-..." becomes "1a2b3c4d_anonymous".
	/// </summary>
	public string GetUniqueUserID()
	{
		string unId = Guid.NewGuid().ToString();
		
		unId = unId.Split ('-')[0];
		
		unId += "_anonymous";
		
		return unId;
	}

	/// <summary>
	/// A null list clears the buddies; otherwise the given list replaces the stored one. Lists
	/// returned earlier by BuddyList then no longer reflect changes.
	/// </summary>
	private void LoadBuddyList(List<BuddyListEntity> buddyList)
    {
		if(buddyList == null)
		{
			_buddyList.Clear();
			
			Debug.Log("Buddy List is empty");
		}
		else
		{
			foreach(BuddyListEntity bl in buddyList)
			{
                // Each entry holds both user ids of the pair, so the side that is not the current
                // user becomes UserId. Example: with the current user at 42, BigId 42 and SmallId
                // 7 give 7, and BigId 90 and SmallId 42 give 90.
                bl.UserId = bl.BigId == SkyVuManager.Instance.CurrentUserManager.CurrentUser.UserId ? bl.SmallId : bl.BigId;
			}

			_buddyList = buddyList;
		}
	}

	/// <summary>
	/// The entry leaves the local list only after the server confirms the deletion. An unknown id
	/// does nothing, and a server failure is only logged.
	/// </summary>
	public void RemoveBuddyListEntity(int buddyListEntityId, Action<string> success = null)
    {
        BuddyListEntity buddyListEntity = _buddyList.Find(obj => obj.BuddyListId == buddyListEntityId); 
        
        if (buddyListEntity != null)
        {
			SkyVuManager.Instance.CurrentUserManager.DeleteBuddyList(buddyListEntity, message =>
                                    {  
				                        _buddyList.Remove(buddyListEntity);

			if (success != null)
			{
				success(message);
			}
                                    }, 
				                    message => 
			                        {
				                        Debug.Log("failed to delete buddy: " + message);
			                        });
		}
    }
	
	/// <summary>
	/// Matches the gamer tag case-insensitively and removes the first match, with the same
	/// confirm-then-remove order as the id overload.
	/// </summary>
	public void RemoveBuddyListEntity(string gamerTag, Action<string> success = null)
	{
		BuddyListEntity buddyListEntity = _buddyList.Find(obj => obj.BuddyGamerTag.ToLower() == gamerTag.ToLower()); 
		
		if (buddyListEntity != null)
		{
			SkyVuManager.Instance.CurrentUserManager.DeleteBuddyList (buddyListEntity, message =>
			{  
			
				_buddyList.Remove(buddyListEntity);

				if (success != null)
				{
					success(message);
				}
				
			}, 
			message => 
			{
				Debug.Log ("failed to delete buddy: " + message);
			});
		}
	}

    public bool HasBuddy(int buddyId)
    {
        // Matches an entry where either side of the pair equals the given id.
        return _buddyList.Exists(obj => obj.BigId == buddyId || obj.SmallId == buddyId);       
    }

    public bool HasBuddy(string gamerTag)
    {
        return _buddyList.Exists(obj => obj.BuddyGamerTag.ToLower() == gamerTag.ToLower());       
    }
    
    /// <summary>
    /// Looks up the gamer tag, then sends a buddy request to that user's id. Lookup errors go
    /// straight to failure.
    /// </summary>
    public void AddBuddy(string gamerTag, Action<string> success = null, Action<string> failure = null)
    {
		SkyVuManager.Instance.CurrentUserManager.GetUser (gamerTag, 
		                                                  userEntity => 
                  {
	                    if (userEntity != null)
	                    {
						SkyVuManager.Instance.CurrentUserManager.CreateBuddy (
							userEntity.UserId, 
									success, 
									failure);
	                    }
	                    else if (failure != null)
	                    {
		                    // This passes the enum member's name, not the numeric string used by
		                    // the login paths.
		                    failure(ErrorCodes.Processor_UserDoesNotExist.ToString());
	                    }
                  }, failure);
    }

	// Handles Service Errors - What should happen on particular errors from the services
	public void HandleServiceError(string json)
	{
		int? i = Parsers.ParseInt(json);

		if(i != null)
		{
			ErrorCodes errCode = (ErrorCodes)i.Value;
			
			if (errCode == ErrorCodes.Account_InvalidCat)
			{
				_messageDisplayer.DisplayErrorMessage("Your session has expired.", "OK");
				PlayerPrefs.SetString("ObmeLorServerCat", String.Empty);
				LogOut();
			}
		}
		else
		{
			_messageDisplayer.DisplayErrorMessage("Error: Unknown error.", "OK");
		}
	}

	private void TrackData()
	{
    }
	
	#region Reachability
	/// <summary>
	/// Shows a message and returns false only when Unity reports no connection at all.
	/// </summary>
	private bool CheckInternetReachability()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			_messageDisplayer.DisplayErrorMessage("Error: No internet connection detected.", "OK");
			return false;
		}

		return true;
    }
    #endregion

	// Request desired user data
	private void RequestUserData()
	{
		SkyVuManager.Instance.CurrentUserManager.GetBatchedUserData(
			batchedDataEntity => 
		{
                PopulateUserData(batchedDataEntity);
				if(UserLoggedInEvent != null)
				{
					UserLoggedInEvent();
				}
			}, 
			HandleBatchUserDataFailureAndGetUserData);
	}
	
    private void PopulateUserData(BatchedUserDataEntity batchedDataEntity)
    {
		LoadBuddyList (batchedDataEntity.BuddyLists);
		_buddyRequest = batchedDataEntity.BuddyRequests;
    }

	/// <summary>
	/// Non-numeric failures drop the server Catalog and report a failed login. Account_InvalidCat
	/// drops the server Catalog and calls AutoLogin, which then takes the stored-password branch.
	/// Other codes fetch the buddy list and requests one by one and raise UserLoggedInEvent without
	/// waiting for them.
	/// </summary>
	private void HandleBatchUserDataFailureAndGetUserData(string message)
	{
		int? i = Parsers.ParseInt(message);

		if(i == null)
		{
            PlayerPrefs.SetString("ObmeLorServerCat", string.Empty);
			LoginRequestFailed(string.Empty);
		}
		else 
		{
			ErrorCodes errCode = (ErrorCodes)i.Value;
			
			if (errCode == ErrorCodes.Account_InvalidCat)
			{
				PlayerPrefs.SetString("ObmeLorServerCat", String.Empty);
				AutoLogin();
			}
			else
			{
				Debug.Log("failed to get batched user data " + message);

				SkyVuManager.Instance.CurrentUserManager.GetBuddyList (
					list => 
					{
						LoadBuddyList (list);
					}, null);

				SkyVuManager.Instance.CurrentUserManager.GetBuddyRequests (
					list => 
					{
						_buddyRequest = list;
					}, null);

				if(UserLoggedInEvent != null)
				{
					UserLoggedInEvent();
				}
			}
        }
		
    }

	/// <summary>
	/// Asks the server for the record of _userEntity.UserId and, if one comes back, stores its
	/// gamer tag through SetGamerTag. A null record or an error changes nothing.
	/// </summary>
	private void GetCurrentUserGamerTag()
	{
		SkyVuManager.Instance.CurrentUserManager.GetUser(
			_userEntity.UserId, 
			SkyVuNetworkProxy.Instance, 
			userEnt => 
			{
				if (userEnt != null)
				{
					SetGamerTag(userEnt.GamerTag);
                }
			},
			null
			);
	}
	
    #endregion

    #region public functions
	/// <summary>
	/// Updates both user records and saves the tag under the key AutoLogin reads.
	/// </summary>
	public void SetGamerTag (string gamerTag)
	{
		_userEntity.GamerTag = gamerTag;
		SkyVuManager.Instance.CurrentUserManager.CurrentUser.GamerTag = gamerTag;
		
		PlayerPrefs.SetString ("ObmeLorUserName", gamerTag);
	}

	public void GetGamerTag (int userId)
	{
		UserEntity user = new UserEntity ();
		user.GamerTag = string.Empty;
	}

	/// <summary>
	/// Saves the Catalog under the key AutoLogin uses as the password for id logins.
	/// </summary>
	public void SetCatalog (string cat)
	{
		_userEntity.Catalog = cat;
		
		PlayerPrefs.SetString ("ObmeLorUserCat", cat);
	}
	
	//Depreciated
    public bool FindOnlineBuddies()
    {
        return false;
    }

    public void OnUpdatedFriendList()
    {
        _onlineBuddyGamertags.Clear();
        _onlineClanGamertags.Clear();
    }
	#endregion

	#region Log out Stuff
	/// <summary>
	/// Resets local state and points the manager's user at the anonymous id. PlayerPrefs.DeleteAll
	/// removes every stored key, not only this class's, so a later AutoLogin returns false until
	/// the player logs in again.
	/// </summary>
	public void LogOut()
	{
		Debug.Log ("Logging out...");

		_userEntity = new UserEntity ();
		_loggedIn = false;
		_buddyListUserIds.Clear ();
		_onlineBuddyGamertags.Clear ();

		_userGameItems.Clear ();
		_userConsumables.Clear ();


		_buddyList.Clear ();
        _buddyRequest.Clear();

        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

		if(SkyVuManager.Instance.CurrentUserManager.CurrentUser != null)
		{
			SkyVuManager.Instance.CurrentUserManager.CurrentUser.UserId = UserManager.AnonymousUser.UserId;
			SkyVuManager.Instance.CurrentUserManager.CurrentUser.GamerTag = string.Empty;
		}
		
		if (UserLoggedOutEvent != null)
		{
			UserLoggedOutEvent();
		}
	}
	#endregion
}
