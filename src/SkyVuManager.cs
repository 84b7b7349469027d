/*
 * Holds the game-wide manager object that survives scene loads and hands out network managers,
 * each built on first use with the SkyVuNetworkProxy singleton and this object. Awake keeps only
 * the first copy as the shared instance, records the device identifier and game, and marks the
 * player as not in a game. Start then refreshes time from the network and begins automatic login.
 * Pausing, resuming and quitting all pass through SessionLogic, which stamps the data tracking
 * manager's session start time only while SkyVuNetworkLogin reports a login. Reading any manager
 * property for the first time may also create the proxy's own GameObject.
 */
using System;
using UnityEngine;

using SkyVu.Common.Enums;
using SkyVuEngine.Core;
using SkyVuEngine.SkyVuNetwork.Client.Managers;
using SkyVuEngine.SkyVuNetwork.Client.Entities;

/**
 *  Ease of accessing managers ( skyvu network, etc. ).
 *
 *  Manage the relationship between a user, the game and sessions.
*/
public class SkyVuManager : GameManager
{
    #region Constants
    private const string RETENTION_TITLE = "Retention Title";
    private const string RETENTION_ONE_MESSAGE = "Test Message";
    private const string RETENTION_TWO_MESSAGE = "Test Message Two";
    private const string RETENTION_THREE_MESSAGE = "Test Message Three";

    private const string ALERT_ACTION_PLAY = "Play";

    private const string GAME_OBJECT_NAME = "GameManager";

    private const int NEWS_FEED_LIMIT = 20;
    #endregion

    #region Tags
    public const string MANAGER_TAG = "Manager";
    #endregion

    #region Member fields
    private UserManager _userManager;

    private SaleOfferManager _saleOfferManager;

    private ClanManager _clanManager;

    private MessageManager _messageManager;

    private AchievementManager _achievementManager;

    private DataTrackingManager _dataTrackingManager;

    private ItemsManager _itemsManager;

    private SettingsManager _settingsManager;

    private LeaderBoardsManager _leaderBoardsManager;

    private CustomGameDataManager _customGameDataManager;
    #endregion

    #region Singleton
    private SkyVuManager instance;

    /// <summary>
    /// Returns the _instance that the first SkyVuManager's Awake stores, cast to this type.
    /// </summary>
    public static SkyVuManager Instance
    {
        get
        {
            return (SkyVuManager)_instance;
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Each Current... property below follows the same pattern: the field stays null until the
    /// first read, which builds the manager from the proxy singleton and this object, and every
    /// later read returns that same object.
    /// </summary>
    public UserManager CurrentUserManager
    {
        get
        {
            if(_userManager == null)
            {
                _userManager = new UserManager(SkyVuNetworkProxy.Instance, this);
            }

            return _userManager;
        }
    }

    public SaleOfferManager CurrentSaleOfferManager
    {
        get
        {
            if(_saleOfferManager == null)
            {
                _saleOfferManager = new SaleOfferManager(SkyVuNetworkProxy.Instance, this);
            }

            return _saleOfferManager;
        }
    }

    public ClanManager CurrentClanManager
    {
        get
        {
            if(_clanManager == null)
            {
                _clanManager = new ClanManager(SkyVuNetworkProxy.Instance, this);
            }

            return _clanManager;
        }
    }

    public MessageManager CurrentMessageManager
    {
        get
        {
            if(_messageManager == null)
            {
                _messageManager = new MessageManager(SkyVuNetworkProxy.Instance, this);
            }

            return _messageManager;
        }
    }

    public AchievementManager CurrentAchievementManager
    {
        get
        {
            if(_achievementManager == null)
            {
                // The user passed in is whatever CurrentUserManager.CurrentUser holds at this
                // first read; later reads reuse this manager and do not look at CurrentUser again.
                // Reading this property also builds the user manager if it does not exist yet.
                _achievementManager = new AchievementManager(SkyVuNetworkProxy.Instance, this, CurrentUserManager.CurrentUser);
            }

            return _achievementManager;
        }
    }

    public DataTrackingManager CurrentDataTrackingManager
    {
        get
        {
            if(_dataTrackingManager == null)
            {
                _dataTrackingManager = new DataTrackingManager(SkyVuNetworkProxy.Instance, this);
            }

            return _dataTrackingManager;
        }
    }

    public ItemsManager CurrentItemManager
    {
        get
        {
            if(_itemsManager == null)
            {
                _itemsManager = new ItemsManager(SkyVuNetworkProxy.Instance, this);
            }
            
            return _itemsManager;
        }
    }

    public SettingsManager CurrentSettingsManager
    {
        get
        {
            if(_settingsManager == null)
            {
                // NEWS_FEED_LIMIT, 20, is the extra constructor argument only this manager
                // receives, and CurrentSettingsManager is the only place that reads it.
                _settingsManager = new SettingsManager(SkyVuNetworkProxy.Instance, this, NEWS_FEED_LIMIT);
            }

            return _settingsManager;
        }
    }

    public LeaderBoardsManager CurrentLeaderBoardsManager
    {
        get
        {
            if(_leaderBoardsManager == null)
            {
                _leaderBoardsManager = new LeaderBoardsManager(SkyVuNetworkProxy.Instance, this);
            }

            return _leaderBoardsManager;
        }
    }

    public CustomGameDataManager CurrentCustomGameDataManager
    {
        get
        {
            if(_customGameDataManager == null)
            {
                _customGameDataManager = new CustomGameDataManager(SkyVuNetworkProxy.Instance, this);
            }

            return _customGameDataManager;
        }
    }

    /// <summary>
    /// Set to false in Awake; nothing else in this class changes it.
    /// </summary>
    public bool InGame
    {
        get;
        set;
    }

    public bool InvertedAim
    {
        get;
        set;
    }

    public string CharacterName
    {
        get;
        set;
    }

    public string PlayerName
    {
        get;
        set;
    }
    #endregion

    #region SerializeFields

    [SerializeField]
    private GameObject _consolePrefab;

#endregion


    #region MonoBehavior methods
    private void Awake()
    {
        // Only the first SkyVuManager becomes the instance. A later copy, from the scene loaded
        // again, is destroyed with its GameObject before it starts.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }

        // Keeps the surviving instance, with any managers it has built, alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
        // Stores Unity's per-device identifier in DeviceSerial, once, on the surviving instance
        // only.
        DeviceSerial = SystemInfo.deviceUniqueIdentifier;

        Game = Games.BattleBearsUltimate;

        InGame = false;
    }
    #endregion

    public bool firstOpen;


    #region GameManager methods
    private void Start()
    {
		// Asks TimeManager to update its real time from the network, then starts login in the same
		// Start call.
		TimeManager.Instance.UpdateRealtimeFromSN();
        LoadData();

    }

    /// <summary>
    /// Login itself is handled by SkyVuNetworkLogin.AutoLogin.
    /// </summary>
    public void LoadData(Action loadedCallback = null)
    {
        SkyVuNetworkLogin.Instance.AutoLogin();
    }

    /// <summary>
    /// Unity passes true when the app is paused and false when it resumes; both values go to
    /// SessionLogic.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        SessionLogic(pause);
    }

    private void OnApplicationQuit()
    {
        // Quitting is handled like a pause.
        SessionLogic(true);
    }

    /// <summary>
    /// The paused flag is not read: pausing, resuming and quitting all reset a logged-in session's
    /// start time to the current local time, and nothing happens while logged out. The first such
    /// call also builds the data tracking manager.
    /// </summary>
    private void SessionLogic(bool paused)
    {
        if(SkyVuNetworkLogin.Instance.LoggedIn)
        {
            CurrentDataTrackingManager.SessionStartTime = DateTime.Now;
        }
    }
    #endregion
}
