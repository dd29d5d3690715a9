/*
 * Holds one user's login state as plain public fields: user ids, access token, URL, player ids, a
 * pre-registration flag and a user type. The copy constructor copies the fields one by one, and
 * login status is read only from the type.
 */
namespace DalneRio
{
    public sealed class SWUserInfo
    {
        public enum UserType
        {
            Anonymous = 0,
            Registered = 1,
            Guest = 2,
        };
    
        public bool isPreRegGuest;
        /// <summary>
        /// A new instance holds no null strings, because every string field starts empty.
        /// </summary>
        public string loginUserId = string.Empty
        , customUserId = string.Empty
        , accessToken = string.Empty
        , ingameUrl = string.Empty
        , playerProfileId = string.Empty
        , playerServerId = string.Empty;
        public UserType userType;
    
        public SWUserInfo() { }
    
        public SWUserInfo(SWUserInfo copy)
        {
            accessToken = copy.accessToken;
            customUserId = copy.customUserId;
            ingameUrl = copy.ingameUrl;
            isPreRegGuest = copy.isPreRegGuest;
            loginUserId = copy.loginUserId;
            playerProfileId = copy.playerProfileId;
            playerServerId = copy.playerServerId;
            userType = copy.userType;
        }

        /// <summary>
        /// Both Guest and Registered count as logged in. A new instance is not logged in, because
        /// its userType defaults to 0, which is Anonymous.
        /// </summary>
        public bool isLoggedIn()
        {
            return userType != UserType.Anonymous;
        }
    }
}
