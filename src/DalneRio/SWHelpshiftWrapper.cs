/*
 * Opens Helpshift support screens and passes user data to a Helpshift type reached only through
 * reflection. Each method first gets the SDK's singleton through the static getInstance and then
 * calls instance methods on it. ShowFAQs and ShowConversation build a metadata dictionary from the
 * stored account id and an optional UserMeta. They send it through updateMetaData before calling
 * the method that opens their screen. helpshiftType has to be assigned elsewhere; while it is null
 * every method does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace DalneRio
{
    public class SWHelpshiftWrapper
    {
        public static Type helpshiftType = null;
        public static string helpshiftAppKey;
        public static string helpshiftDomainName;
        public static string helpshiftAndroidAppId;
        public static string helpshiftIOSAppId;

        /// <summary>
        /// Holds seven strings that ShowFAQs and ShowConversation copy into the metadata
        /// dictionary. Any field may be left null; it is then stored as a null value under its key.
        /// </summary>
        public sealed class UserMeta
        {
            public string serverId;
            public string userId;
            public string userName;
            public string userLevel;
            public string userVIPLevel;
            public string userCreationDate;
            public string userGuildName;
        }

        /// <summary>
        /// Gets the singleton and calls its install overload that takes no parameters, picked by
        /// count.
        /// </summary>
        public static void Init()
        {
            if (helpshiftType != null) {
                var getInstanceMethod = helpshiftType.GetMethod("getInstance");
                var instance = getInstanceMethod.Invoke(null, null);
                var installMethod = helpshiftType.GetMethods().FirstOrDefault(method => method.Name == "install" && method.GetParameters().Count() == 0);
                installMethod.Invoke(instance, null);
            }
        }

        public static void ShowFAQs(UserMeta metaData)
        {
            if (helpshiftType != null) {
                var getInstanceMethod = helpshiftType.GetMethod("getInstance");
                var instance = getInstanceMethod.Invoke(null, null);
                var updateMetaDataMethod = helpshiftType.GetMethod("updateMetaData");
                var parameters = new Dictionary<string, object>();
                // PlayerPrefs.GetString returns an empty string when the key named by
                // LANRENOCore.swUserId is missing. The account id entry is therefore always
                // present, though it may be empty.
                parameters["6w_account_id"] = PlayerPrefs.GetString(LANRENOCore.swUserId);
                // With null metaData, only the account id entry is sent.
                if (metaData != null) {
                    parameters["server_id"] = metaData.serverId;
                    parameters["user_id"] = metaData.userId;
                    parameters["user_name"] = metaData.userName;
                    parameters["user_level"] = metaData.userLevel;
                    parameters["user_vip_level"] = metaData.userVIPLevel;
                    parameters["user_creation_date"] = metaData.userCreationDate;
                    parameters["user_guild_name"] = metaData.userGuildName;
                }

                object[] metaDataParam = new object[] { parameters };
                // Wraps the dictionary in an object array because Invoke takes its arguments as an
                // array. This update runs before showFAQs is called.
                updateMetaDataMethod.Invoke(instance, metaDataParam);

                var showFAQsMethod = helpshiftType.GetMethods().FirstOrDefault(method => method.Name == "showFAQs" && method.GetParameters().Count() == 0);
                showFAQsMethod.Invoke(instance, null);
            }
        }

        /// <summary>
        /// Builds the same metadata as ShowFAQs and then calls showConversation, so a key added in
        /// one method belongs in the other as well.
        /// </summary>
        public static void ShowConversation(UserMeta metaData)
        {
            if (helpshiftType != null) {
                var getInstanceMethod = helpshiftType.GetMethod("getInstance");
                var instance = getInstanceMethod.Invoke(null, null);
                var updateMetaDataMethod = helpshiftType.GetMethod("updateMetaData");
                var parameters = new Dictionary<string, object>();
                parameters["6w_account_id"] = PlayerPrefs.GetString(LANRENOCore.swUserId);
                if (metaData != null) {
                    parameters["server_id"] = metaData.serverId;
                    parameters["user_id"] = metaData.userId;
                    parameters["user_name"] = metaData.userName;
                    parameters["user_level"] = metaData.userLevel;
                    parameters["user_vip_level"] = metaData.userVIPLevel;
                    parameters["user_creation_date"] = metaData.userCreationDate;
                    parameters["user_guild_name"] = metaData.userGuildName;
                }

                object[] metaDataParam = new object[] { parameters };
                updateMetaDataMethod.Invoke(instance, metaDataParam);
                
                var showConversationMethod = helpshiftType.GetMethods().FirstOrDefault(method => method.Name == "showConversation" && method.GetParameters().Count() == 0);
                showConversationMethod.Invoke(instance, null);
            }
        }

        public static void SetSDKLanguage(string locale)
        {
            if (helpshiftType != null) {
                var getInstanceMethod = helpshiftType.GetMethod("getInstance");
                var instance = getInstanceMethod.Invoke(null, null);
                // The locale is passed through unchanged.
                var setSDKLanguageMethod = helpshiftType.GetMethod("setSDKLanguage");
                object[] localeParam = new object[] { locale };
                setSDKLanguageMethod.Invoke(instance, localeParam);
            }
        }

        /// <summary>
        /// Passes the token unchanged to registerDeviceToken on the singleton.
        /// </summary>
        public static void RegisterDeviceToken(string token)
        {
            if (helpshiftType != null) {
                var getInstanceMethod = helpshiftType.GetMethod("getInstance");
                var instance = getInstanceMethod.Invoke(null, null);
                var registerDeviceTokenMethod = helpshiftType.GetMethod("registerDeviceToken");
                object[] tokenParam = new object[] { token };
                registerDeviceTokenMethod.Invoke(instance, tokenParam);
            }
        }
    }
}
