/*
 * Forwards the same set of app events to a Facebook type reached only through reflection.
 * Purchases go to LogPurchase and every other event goes to LogAppEvent. fbType has to be assigned
 * elsewhere; while it is null every method returns without a call. Init gives the SDK a delegate
 * bound to FBInitCallback, so ActivateApp runs only when the SDK invokes that callback. Event
 * parameters go in a string-to-object dictionary whose values are all strings, with flags written
 * as "1".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace DalneRio
{
    /// <summary>
    /// Wrapper class for Facebook Event Logging.
    /// It uses DLL resources linked into Unity without explicitly including any .cs resources.
    /// </summary>
    public class SWFacebookWrapper
    {
        public static string fbAppName;
        public static string fbAppId;
        public static string fbClientToken;
        /// <summary>
        /// Holds the resolved SDK type and is not assigned in this class. While it is null, every
        /// method below skips its SDK call.
        /// </summary>
        public static Type fbType = null;

        /// <summary>
        /// Is the target of the delegate built in Init. CreateDelegate finds it by the string name
        /// "FBInitCallback" with throwOnBindFailure set, so renaming it, or changing its signature
        /// away from the delegate's, makes Init throw.
        /// </summary>
        public static void FBInitCallback()
        {
            if (fbType != null) {
                fbType.GetMethod("ActivateApp").Invoke(null, null);
            }
        }

        public static void Init()
        {
            if (fbType != null) {
                // Picks the Init overload that takes three parameters, then calls it with the
                // callback delegate followed by two nulls.
                var method = fbType.GetMethods().FirstOrDefault(info => info.Name == "Init" && info.GetParameters().Count() == 3);
                // Resolves the delegate type from its assembly-qualified name, so this returns a
                // type only if the Facebook.Unity assembly can be loaded.
                Type initDelegateType = Type.GetType("Facebook.Unity.InitDelegate,Facebook.Unity");
                Delegate d = Delegate.CreateDelegate(initDelegateType, typeof(SWFacebookWrapper), "FBInitCallback", true);
                object[] parameters = new object[] { d, null, null };
                method.Invoke(null, parameters);
            }
        }

        public static void LogLoginInit()
        {
            if (fbType != null) {
                var parameters = new Dictionary<string, object>();
                parameters["fb_success"] = "1";

                // Passes the event name first, null in the middle slot and the dictionary last.
                // The other LogAppEvent calls below use the same layout.
                object[] logParam = new object[] { "6w_login_init", null, parameters };
                fbType.GetMethod("LogAppEvent").Invoke(null, logParam);
            }
        }

        public static void LogLoginFirstInit()
        {
            if (fbType != null) {
                var parameters = new Dictionary<string, object>();
                parameters["fb_success"] = "1";

                object[] logParam = new object[] { "6w_1st_login_init", null, parameters };
                fbType.GetMethod("LogAppEvent").Invoke(null, logParam);
            }
        }

        public static void LogLoginSuccess(string type)
        {
            if (fbType != null) {
                var parameters = new Dictionary<string, object>();
                parameters["fb_content_type"] = type;

                object[] logParam = new object[] { "6w_login_success", null, parameters };
                fbType.GetMethod("LogAppEvent").Invoke(null, logParam);
            }
        }

        public static void LogLoginFirstSuccess(string type)
        {
            if (fbType != null) {
                var parameters = new Dictionary<string, object>();
                parameters["fb_content_type"] = type;

                object[] logParam = new object[] { "6w_1st_login_success", null, parameters };
                fbType.GetMethod("LogAppEvent").Invoke(null, logParam);
            }
        }

        public static void LogPatchComplete(string version)
        {
            if (fbType != null) {
                var parameters = new Dictionary<string, object>();
                // Sends the version under fb_content_type together with the success flag.
                parameters["fb_content_type"] = version;
                parameters["fb_success"] = "1";

                object[] logParam = new object[] { "6w_patch_complete", null, parameters };
                fbType.GetMethod("LogAppEvent").Invoke(null, logParam);
            }
        }

        public static void LogFtue(int step)
        {
            if (fbType != null) {
                var parameters = new Dictionary<string, object>();
                // Concatenation gives the step's decimal text, so step 5 becomes "5".
                parameters["fb_content_id"] = "" + step;
                parameters["fb_success"] = "1";

                object[] logParam = new object[] { "6w_ftue", null, parameters };
                fbType.GetMethod("LogAppEvent").Invoke(null, logParam);
            }
        }

        public static void LogTutorialComplete()
        {
            if (fbType != null) {
                var parameters = new Dictionary<string, object>();
                // Always uses the fixed content type "tc" for this event.
                parameters["fb_content_type"] = "tc";
                parameters["fb_success"] = "1";

                object[] logParam = new object[] { "fb_mobile_tutorial_completion", null, parameters };
                fbType.GetMethod("LogAppEvent").Invoke(null, logParam);
            }
        }

        public static void LogLevel(int level, string levelType)
        {
            if (fbType != null) {
                var parameters = new Dictionary<string, object>();
                parameters["fb_content_type"] = levelType;
                // Concatenation turns the level into text, so level 12 becomes "12".
                parameters["fb_level"] = "" + level;

                object[] logParam = new object[] { "fb_mobile_level_achieved", null, parameters };
                fbType.GetMethod("LogAppEvent").Invoke(null, logParam);
            }
        }
        
        /// <summary>
        /// Calls LogPurchase with the amount as a float, the currency string and the dictionary,
        /// instead of LogAppEvent. The product id is stored under fb_content_type.
        /// </summary>
        public static void LogIapPurchase(string productId, float val, string currency)
        {
            if (fbType != null) {
                var parameters = new Dictionary<string, object>();
                parameters["fb_content_type"] = productId;
                parameters["fb_success"] = "1";
                object[] logParam = new object[] { val, currency, parameters };
                fbType.GetMethod("LogPurchase").Invoke(null, logParam);
            }
        }
    }
}
