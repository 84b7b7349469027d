using System;
using System.Collections.Generic;

using SkyVu.Common;
using SkyVu.Common.Enums;
using SkyVuEngine.Core;
using SkyVuEngine.SkyVuNetwork.Client.Entities;

namespace SkyVuEngine.SkyVuNetwork.Client.Managers
{
    /// <summary>
    /// The user's calls: users, accounts, log-in and buddies. Calls made for the current user send
    /// its id and session token (CurrentUser.Catalog).
    /// </summary>
    public class UserManager : BaseManager
    {
        public UserManager(ISkyVuNetworkProxy proxy, GameManager gameManager) : base(proxy, gameManager)
        {
            CurrentUser = new UserEntity();
        }

        #region Properties
        /// <summary>
        /// The user of no account: id 0.
        /// </summary>
        public static UserEntity AnonymousUser
        {
            get { return new UserEntity(); }
        }

        public UserEntity CurrentUser { get; set; }
        #endregion

        #region Users
        /// <summary>
        /// Hands on the user, without its password, or null when there is none.
        /// </summary>
        public void GetUser(string gamerTag, Action<UserEntity> success, Action<string> failure)
        {
            GetUser(gamerTag, _proxy, success, failure);
        }

        public void GetUser(string gamerTag, ISkyVuNetworkProxy proxy, Action<UserEntity> success, Action<string> failure)
        {
            GetUser(new UserEntity { GamerTag = gamerTag }, proxy, success, failure);
        }

        public void GetUser(int userId, ISkyVuNetworkProxy proxy, Action<UserEntity> success, Action<string> failure)
        {
            GetUser(new UserEntity { UserId = userId }, proxy, success, failure);
        }

        private void GetUser(UserEntity user, ISkyVuNetworkProxy proxy, Action<UserEntity> success, Action<string> failure)
        {
            proxy.CallService(Services.GetUser, user, json => success(proxy.GetEntity<UserEntity>(json)), failure);
        }

        /// <summary>
        /// Hands on the new user's id; failure gets the error code. The gamer tag and password stay
        /// on CurrentUser for the log-in that follows.
        /// </summary>
        public void CreateUser(string gamerTag, string password, Action<string> success, Action<int> failure)
        {
            CurrentUser.GamerTag = gamerTag;
            CurrentUser.Catalog = password;

            UserEntity user = new UserEntity { GamerTag = gamerTag, Catalog = password, DeviceSerial = _gameManager.DeviceSerial };
            _proxy.CallService(Services.CreateUser, user, success, message => failure(ToCode(message)));
        }

        /// <summary>
        /// Ties the account named category (an e-mail) to CurrentUser; success gets the account's id.
        /// </summary>
        public void CreateAccount(string category, AccountTypes accountType, string accountToken, Action<int> success, Action<int> failure)
        {
            CategoryEntity account = ForGame(new CategoryEntity { UserId = CurrentUser.UserId, Category = category, AccountToken = accountToken }, accountType);
            _proxy.CallService(Services.CreateAccount, account, json => success(ToCode(json)), message => failure(ToCode(message)));
        }

        /// <summary>
        /// Hands on the id of the account's user, or null when there is none.
        /// </summary>
        public void GetUserIdByCategory(AccountTypes accountType, Action<int?> success, Action<string> failure, string category)
        {
            CategoryEntity account = ForGame(new CategoryEntity { Category = category }, accountType);
            _proxy.CallService(Services.GetUserIdByCategory, account, json => success(Parsers.ParseInt(json)), failure);
        }
        #endregion

        #region Log-in
        /// <summary>
        /// Hands on the CategoryEntity of the log-in, with the session token in Catalog.
        /// </summary>
        public void LoginUser_SkyVu(int userId, string password, Action<string> success, Action<string> failure)
        {
            CategoryEntity login = ForGame(new CategoryEntity { UserId = userId, Catalog = password }, AccountTypes.Email);
            _proxy.CallService(Services.UserLogin, login, success, failure);
        }

        /// <summary>
        /// Signs in with the access token of the account named category (an e-mail). The reply is
        /// the user, whose session token stays on CurrentUser. firstName and lastName are not sent.
        /// </summary>
        public void LoginUser_OAuth(string category, string accessToken, AccountTypes accountType, string firstName, string lastName, Action<string> success, Action<string> failure)
        {
            LoginUser_OAuth(new CategoryEntity { Category = category, AccountToken = accessToken }, accountType, success, failure);
        }

        public void LoginUser_OAuth(int userId, string accessToken, AccountTypes accountType, string firstName, string lastName, Action<string> success, Action<string> failure)
        {
            LoginUser_OAuth(new CategoryEntity { UserId = userId, AccountToken = accessToken }, accountType, success, failure);
        }

        private void LoginUser_OAuth(CategoryEntity login, AccountTypes accountType, Action<string> success, Action<string> failure)
        {
            _proxy.CallService(Services.LoginUserOAuth, ForGame(login, accountType), json =>
            {
                CurrentUser.Catalog = _proxy.GetEntity<UserEntity>(json).Catalog;
                success(json);
            }, failure);
        }
        #endregion

        #region Buddies
        public void CreateBuddy(int buddyUserId, Action<string> success, Action<string> failure)
        {
            _proxy.CallService(Services.CreateBuddy, ForCurrentUser(new BuddyRequestEntity { RequestedUserId = buddyUserId }), success, failure);
        }

        public void UpdateBuddyRequest(int buddyRequestId, int requestedUserId, BuddyRequestStatus status, Action<string> success, Action<string> failure)
        {
            BuddyRequestEntity request = new BuddyRequestEntity { BuddyRequestId = buddyRequestId, RequestedUserId = requestedUserId, BuddyRequestStatusId = (int)status };
            _proxy.CallService(Services.UpdateBuddyRequest, ForCurrentUser(request), success, failure);
        }

        public void DeleteBuddyList(BuddyListEntity buddyList, Action<string> success, Action<string> failure)
        {
            _proxy.CallService(Services.DeleteBuddyList, ForCurrentUser(buddyList), success, failure);
        }

        public void GetBatchedUserData(Action<BatchedUserDataEntity> success, Action<string> failure)
        {
            _proxy.CallService(Services.GetBatchedUserData, ForCurrentUser(null), json => success(_proxy.GetEntity<BatchedUserDataEntity>(json)), failure);
        }

        public void GetBuddyList(Action<List<BuddyListEntity>> success, Action<string> failure)
        {
            _proxy.CallService(Services.GetBuddyList, ForCurrentUser(null), json => success(_proxy.GetEntities<BuddyListEntity>(json)), failure);
        }

        public void GetBuddyRequests(Action<List<BuddyRequestEntity>> success, Action<string> failure)
        {
            _proxy.CallService(Services.GetBuddyRequests, ForCurrentUser(null), json => success(_proxy.GetEntities<BuddyRequestEntity>(json)), failure);
        }
        #endregion

        #region Private functions
        private CategoryEntity ForGame(CategoryEntity category, AccountTypes accountType)
        {
            category.AccountType = (int)accountType;
            category.GameId = (int)_gameManager.Game;
            category.DeviceSerial = _gameManager.DeviceSerial;
            category.Version = _gameManager.GameVersion;
            return category;
        }

        /// <summary>
        /// The current user's session, carrying the entity that the call is about.
        /// </summary>
        private GeneralMessageEntity ForCurrentUser(BaseEntity entity)
        {
            return new GeneralMessageEntity
            {
                UserId = CurrentUser.UserId,
                Catalog = CurrentUser.Catalog,
                DeviceSerial = _gameManager.DeviceSerial,
                Version = _gameManager.GameVersion,
                Message = entity == null ? null : entity.Serialize()
            };
        }

        private static int ToCode(string message)
        {
            return Parsers.ParseInt(message) ?? (int)ErrorCodes.ParseError;
        }
        #endregion
    }
}
