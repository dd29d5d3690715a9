/*
 * Forwards app events to an AppsFlyer type that is reached only through reflection, so this class
 * compiles without a reference to that SDK. Some other code has to assign appsFlyerType; while it
 * is null, Init and every Log method return without touching the SDK. Init pushes the debug flag,
 * the bundle identifier, the dev key and a project number into the SDK. Each Log method builds a
 * string-to-string dictionary and passes it, with a fixed event name, to the static trackRichEvent
 * method. SDK methods are looked up by name on every call, so a renamed SDK method shows up only
 * at run time, as a failed lookup or Invoke.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DalneRio
{
    /// <summary>
    /// Wrapper class for AppsFlyer Event Logging.
    /// It uses DLL resources linked into Unity without explicitly including any .cs resources.
    /// </summary>
    public class SWAppsFlyerWrapper
    {
        private const string swAppsFlyerDeviceToken = "6wAppsFlyerDeviceToken";
        /// <summary>
        /// Holds the resolved SDK type and is not assigned in this class. Every SDK method used
        /// here is static, so Invoke gets a null target.
        /// </summary>
        public static Type appsFlyerType = null;
        /// <summary>
        /// Makes four calls in a fixed order: the debug flag, then the app id, then init with the
        /// dev key, then the project number read from LANRENOCore.
        /// </summary>
        public static void Init()
        {
            if (appsFlyerType != null) {
                object[] parameters = new object[] { LANRENOData.Instance.debugOn };
                appsFlyerType.GetMethod("setIsDebug").Invoke(null, parameters);

                string appID = Application.identifier; // Bundle identifier should be assigned in Produce Settings
                parameters = new object[] { appID };
                appsFlyerType.GetMethod("setAppID").Invoke(null, parameters);

                parameters = new object[] { LANRENOData.Instance.appsFlyerDevKey };
                // Uses GetMethods with a parameter count because GetMethod("init") would throw
                // AmbiguousMatchException if init had more than one overload. Only the
                // one-argument form, which takes the dev key, is called.
                var method = appsFlyerType.GetMethods().FirstOrDefault(info => info.Name == "init" && info.GetParameters().Count() == 1);
                method.Invoke(null, parameters);

                parameters = new object[] { LANRENOCore.androidGCMProjectNumber };
                appsFlyerType.GetMethod("setGCMProjectNumber").Invoke(null, parameters);
            }
        }
        
        public static void LogLoginInit()
        {
            if (appsFlyerType != null) {
                // Each call builds a new dictionary. Add throws on a repeated key, but every
                // method here adds distinct keys.
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("af_success", "true");

                object[] logParam = new object[] { "6w_login_init", parameters };
                // Any exception raised inside the SDK reaches the caller wrapped in a
                // TargetInvocationException, because the call goes through reflection.
                appsFlyerType.GetMethod("trackRichEvent").Invoke(null, logParam);
            }
        }

        public static void LogLoginFirstInit()
        {
            if (appsFlyerType != null) {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("af_success", "true");

                object[] logParam = new object[] { "6w_1st_login_init", parameters };
                appsFlyerType.GetMethod("trackRichEvent").Invoke(null, logParam);
            }
        }

        /// <summary>
        /// Sends the login type unchanged under af_content_type, while the two login-init methods
        /// send af_success "true" instead.
        /// </summary>
        public static void LogLoginSuccess(string type)
        {
            if (appsFlyerType != null) {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("af_content_type", type);

                object[] logParam = new object[] { "6w_login_success", parameters };
                appsFlyerType.GetMethod("trackRichEvent").Invoke(null, logParam);
            }
        }

        public static void LogLoginFirstSuccess(string type)
        {
            if (appsFlyerType != null) {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("af_content_type", type);

                object[] logParam = new object[] { "6w_1st_login_success", parameters };
                appsFlyerType.GetMethod("trackRichEvent").Invoke(null, logParam);
            }
        }

        /// <summary>
        /// Puts the version string under the same af_content_type key that the login methods use.
        /// </summary>
        public static void LogPatchComplete(string version)
        {
            if (appsFlyerType != null) {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("af_content_type", version);

                object[] logParam = new object[] { "6w_patch_complete", parameters };
                appsFlyerType.GetMethod("trackRichEvent").Invoke(null, logParam);
            }
        }

        public static void LogFtue(int step)
        {
            if (appsFlyerType != null) {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                // Concatenation turns the step into its decimal text, so step 3 becomes "3".
                parameters.Add("af_content_id", "" + step);

                object[] logParam = new object[] { "6w_ftue", parameters };
                appsFlyerType.GetMethod("trackRichEvent").Invoke(null, logParam);
            }
        }

        public static void LogTutorialComplete()
        {
            if (appsFlyerType != null) {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("af_success", "true");

                object[] logParam = new object[] { "af_tutorial_completion", parameters };
                appsFlyerType.GetMethod("trackRichEvent").Invoke(null, logParam);
            }
        }

        /// <summary>
        /// Sends two keys: the level number as text under af_level (level 12 becomes "12") and the
        /// level type under af_content_type.
        /// </summary>
        public static void LogLevel(int level, string levelType)
        {
            if (appsFlyerType != null) {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("af_level", "" + level);
                parameters.Add("af_content_type", levelType);

                object[] logParam = new object[] { "af_level_achieved", parameters };
                appsFlyerType.GetMethod("trackRichEvent").Invoke(null, logParam);
            }
        }

        public static void LogIapPurchase(string productId, float val, string currency)
        {
            if (appsFlyerType != null) {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("af_content_id", productId);
                // Revenue is always sent with two decimals and a decimal point, e.g. 4.5 becomes "4.50".
                parameters.Add("af_revenue", String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.00}", val));
                parameters.Add("af_currency", currency);
                // Each call reports a single unit, whatever the product.
                parameters.Add("af_quantity", "1");

                object[] logParam = new object[] { "af_purchase", parameters };
                appsFlyerType.GetMethod("trackRichEvent").Invoke(null, logParam);
            }
        }

        public static void RegisterDeviceToken(string token)
        {
        }
    }
}
