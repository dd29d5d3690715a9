/*
 * Sends app events to a Cyz SDK reached only through reflection. foxType holds the entry type,
 * while Cyz.FoxConfig and Cyz.FoxEvent are looked up by name with Type.GetType. Init fills a
 * FoxConfig object field by field from LANRENOData.Instance, passes it to activate and then calls
 * trackInstall; TrackSession calls trackSession. Each Log method builds a FoxEvent from a fixed
 * event name, may attach a string dictionary or purchase fields, and passes it to trackEvent. A
 * config or event field is written only if GetField finds it, so a missing field is skipped
 * without an error, and every method does nothing while foxType is null.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace DalneRio
{
    /// <summary>
    /// Wrapper class for Fox Event Logging.
    /// It uses DLL resources linked into Unity without explicitly including any .cs resources.
    /// </summary>
    public class SWFoxWrapper
    {
        /// <summary>
        /// Holds the resolved SDK type and is not assigned in this class.
        /// </summary>
        public static Type foxType = null;
        public static void Init()
        {
            if (foxType != null) {
                // Type.GetType without an assembly name searches only the calling assembly and the
                // core library. This therefore returns null unless Cyz.FoxConfig is found there.
                Type foxConfigType = Type.GetType("Cyz.FoxConfig");
                object foxConfig = null;
                // Swallows any failure to construct the config, including a null type from the
                // lookup, and leaves foxConfig null. In that case this Init skips both activate
                // and trackInstall.
                try {
                    foxConfig = Activator.CreateInstance(foxConfigType);
                } catch (Exception) {
                }
                if (foxConfig != null) {
                    var iOSAppIdField = foxConfigType.GetField("iOSAppId");
                    int iOSAppId = 0;
                    // TryParse writes 0 on failure, so a missing or non-numeric id such as "abc"
                    // gives 0, while "1234" gives 1234.
                    int.TryParse(LANRENOData.Instance.foxIOSAppId, out iOSAppId);
                    if (iOSAppIdField != null) {
                        iOSAppIdField.SetValue(foxConfig, iOSAppId);
                    }

                    var iOSAppKeyField = foxConfigType.GetField("iOSAppKey");
                    // Copies the key and salt strings as stored, with no parsing or checks.
                    var iOSAppKey = LANRENOData.Instance.foxIOSAppKey;
                    if (iOSAppKeyField != null) {
                        iOSAppKeyField.SetValue(foxConfig, iOSAppKey);
                    }

                    var iOSAppSaltField = foxConfigType.GetField("iOSAppSalt");
                    var iOSAppSalt = LANRENOData.Instance.foxIOSAppSalt;
                    if (iOSAppSaltField != null) {
                        iOSAppSaltField.SetValue(foxConfig, iOSAppSalt);
                    }

                    var androidAppIdField = foxConfigType.GetField("androidAppId");
                    int androidAppId = 0;
                    // Parses the Android id by the same rule as the iOS id, falling back to 0.
                    int.TryParse(LANRENOData.Instance.foxAndroidAppId, out androidAppId);
                    if (androidAppIdField != null) {
                        androidAppIdField.SetValue(foxConfig, androidAppId);
                    }

                    var androidAppKeyField = foxConfigType.GetField("androidAppKey");
                    var androidAppKey = LANRENOData.Instance.foxAndroidAppKey;
                    if (androidAppKeyField != null) {
                        androidAppKeyField.SetValue(foxConfig, androidAppKey);
                    }

                    var androidAppSaltField = foxConfigType.GetField("androidAppSalt");
                    var androidAppSalt = LANRENOData.Instance.foxAndroidAppSalt;
                    if (androidAppSaltField != null) {
                        androidAppSaltField.SetValue(foxConfig, androidAppSalt);
                    }

                    var isDebugField = foxConfigType.GetField("isDebug");
                    // Copies the same debug flag that the other wrappers pass to their SDKs.
                    var isDebugOn = LANRENOData.Instance.debugOn;
                    if (isDebugField != null) {
                        isDebugField.SetValue(foxConfig, isDebugOn);
                    }

                    object[] logParam = new object[] { foxConfig };
                    // Calls activate with the filled config first. trackInstall follows, using the
                    // overload that takes no parameters, picked by count.
                    foxType.GetMethod("activate").Invoke(null, logParam);
                    var method = foxType.GetMethods().FirstOrDefault(info => info.Name == "trackInstall" && info.GetParameters().Count() == 0);
                    method.Invoke(null, null);
                }
            }
        }

        /// <summary>
        /// Checks only foxType, so it still calls the SDK when Init skipped activation because the
        /// config could not be built.
        /// </summary>
        public static void TrackSession()
        {
            if (foxType != null) {
                foxType.GetMethod("trackSession").Invoke(null, null);
            }
        }
        
        public static void LogLoginInit()
        {
            if (foxType != null) {
                // Looks up the event type again on every call, with the same assembly search rule
                // as Init. Activator then needs a FoxEvent constructor that takes one string, the
                // event name.
                Type fetEventType = Type.GetType("Cyz.FoxEvent");
                var fetEvent = Activator.CreateInstance(fetEventType, new object[] { "6w_login_init" });

                object[] logParam = new object[] { fetEvent };
                foxType.GetMethod("trackEvent").Invoke(null, logParam);
            }
        }

        public static void LogLoginFirstInit()
        {
            if (foxType != null) {
                Type fetEventType = Type.GetType("Cyz.FoxEvent");
                var fetEvent = Activator.CreateInstance(fetEventType, new object[] { "6w_1st_login_init" });

                object[] logParam = new object[] { fetEvent };
                foxType.GetMethod("trackEvent").Invoke(null, logParam);
            }
        }

        public static void LogLoginSuccess(string type)
        {
            if (foxType != null) {
                Type fetEventType = Type.GetType("Cyz.FoxEvent");
                var fetEvent = Activator.CreateInstance(fetEventType, new object[] { "6w_login_success" });
                // Replaces eventParams with a fresh one-entry dictionary keyed "Type". If FoxEvent
                // has no such field, the event is sent with its name only.
                var eventParamsField = fetEventType.GetField("eventParams");
                if (eventParamsField != null) {
                    var eventParams = new Dictionary<string, string>();
                    eventParams.Add("Type", type);
                    eventParamsField.SetValue(fetEvent, eventParams);
                }

                object[] logParam = new object[] { fetEvent };
                foxType.GetMethod("trackEvent").Invoke(null, logParam);
            }
        }

        public static void LogLoginFirstSuccess(string type)
        {
            if (foxType != null) {
                Type fetEventType = Type.GetType("Cyz.FoxEvent");
                var fetEvent = Activator.CreateInstance(fetEventType, new object[] { "6w_1st_login_success" });
                var eventParamsField = fetEventType.GetField("eventParams");
                if (eventParamsField != null) {
                    var eventParams = new Dictionary<string, string>();
                    eventParams.Add("Type", type);
                    eventParamsField.SetValue(fetEvent, eventParams);
                }

                object[] logParam = new object[] { fetEvent };
                foxType.GetMethod("trackEvent").Invoke(null, logParam);
            }
        }

        public static void LogPatchComplete(string version)
        {
            if (foxType != null) {
                Type fetEventType = Type.GetType("Cyz.FoxEvent");
                var fetEvent = Activator.CreateInstance(fetEventType, new object[] { "6w_patch_complete" });
                var eventParamsField = fetEventType.GetField("eventParams");
                if (eventParamsField != null) {
                    var eventParams = new Dictionary<string, string>();
                    // Stores the version under the key "Version", the only parameter this event
                    // carries.
                    eventParams.Add("Version", version);
                    eventParamsField.SetValue(fetEvent, eventParams);
                }

                object[] logParam = new object[] { fetEvent };
                foxType.GetMethod("trackEvent").Invoke(null, logParam);
            }
        }

        public static void LogFtue(int step)
        {
            if (foxType != null) {
                Type fetEventType = Type.GetType("Cyz.FoxEvent");
                var fetEvent = Activator.CreateInstance(fetEventType, new object[] { "6w_ftue" });
                var eventParamsField = fetEventType.GetField("eventParams");
                if (eventParamsField != null) {
                    var eventParams = new Dictionary<string, string>();
                    // Stores the step as decimal text, so step 2 becomes "2".
                    eventParams.Add("Step", "" + step);
                    eventParamsField.SetValue(fetEvent, eventParams);
                }

                object[] logParam = new object[] { fetEvent };
                foxType.GetMethod("trackEvent").Invoke(null, logParam);
            }
        }

        public static void LogTutorialComplete()
        {
            if (foxType != null) {
                Type fetEventType = Type.GetType("Cyz.FoxEvent");
                // Sends this event with its name only and no parameters.
                var fetEvent = Activator.CreateInstance(fetEventType, new object[] { "6w_tutorial_complete" });

                object[] logParam = new object[] { fetEvent };
                foxType.GetMethod("trackEvent").Invoke(null, logParam);
            }
        }

        public static void LogLevel(int level, string levelType)
        {
            if (foxType != null) {
                Type fetEventType = Type.GetType("Cyz.FoxEvent");
                var fetEvent = Activator.CreateInstance(fetEventType, new object[] { "6w_level_achieved" });
                var eventParamsField = fetEventType.GetField("eventParams");
                if (eventParamsField != null) {
                    // Adds two entries, the level type and the level as text, so level 7 becomes
                    // "7".
                    var eventParams = new Dictionary<string, string>();
                    eventParams.Add("LevelType", levelType);
                    eventParams.Add("Level", "" + level);
                    eventParamsField.SetValue(fetEvent, eventParams);
                }

                object[] logParam = new object[] { fetEvent };
                foxType.GetMethod("trackEvent").Invoke(null, logParam);
            }
        }
        
        public static void LogIapPurchase(string productId, float val, string currency)
        {
            if (foxType != null) {
                Type fetEventType = Type.GetType("Cyz.FoxEvent");
                var fetEvent = Activator.CreateInstance(fetEventType, new object[] { "6w_purchase_success" });
                var priceField = fetEventType.GetField("price");
                if (priceField != null) {
                    // Widening a float to double keeps the float's exact binary value, so a price
                    // of 4.99f arrives as about 4.989999771118164, not 4.99.
                    priceField.SetValue(fetEvent, (double)val);
                }
                var skuField = fetEventType.GetField("sku");
                if (skuField != null) {
                    skuField.SetValue(fetEvent, productId);
                }
                var currencyField = fetEventType.GetField("currency");
                if (currencyField != null) {
                    currencyField.SetValue(fetEvent, currency);
                }
                var quantityField = fetEventType.GetField("quantity");
                // Writes a quantity of one, and like the other purchase fields, only if FoxEvent
                // declares it.
                int quantity = 1;
                if (quantityField != null) {
                    quantityField.SetValue(fetEvent, quantity);
                }

                object[] logParam = new object[] { fetEvent };
                foxType.GetMethod("trackEvent").Invoke(null, logParam);
            }
        }
    }
}
