/*
 * Starts a PartyTrack SDK reached through reflection and reports purchases to it. Init calls start
 * with the numeric app id and the key, then calls openDebugInfo when the debug flag is on.
 * LogIapPurchase reports a single-unit payment through sendPayment. Both methods do nothing while
 * partytrackType is null.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace DalneRio {
    public class SWPartyTrackWrapper : MonoBehaviour {
        public static Type partytrackType = null;
        public static void Init()
        {
            if (partytrackType != null) {
                // Initialize PartyTrack SDK
                int partytrackAppId = 0;
                string partytrackAppkey = "0";
                // TryParse leaves 0 for a missing or non-numeric id. Only the Android id and key
                // are read, on any platform.
                int.TryParse(LANRENOData.Instance.partytrackAndroidAppId, out partytrackAppId);
                partytrackAppkey = LANRENOData.Instance.partytrackAndroidAppKey;
                object[] parameters = new object[] { partytrackAppId, partytrackAppkey };
                partytrackType.GetMethod("start").Invoke(null, parameters);

                if (LANRENOData.Instance.debugOn) {
                    partytrackType.GetMethod("openDebugInfo").Invoke(null, null);
                }
            }
        }

        public static void LogIapPurchase(string productId, float val, string currency)
        {
            if (partytrackType != null) {
                // Passes the product id, a quantity of 1, the currency and the price widened from
                // float to double.
                object[] parameters = new object[] { productId, 1, currency, (double)val };
                partytrackType.GetMethod("sendPayment").Invoke(null, parameters);
            }
        }
    }
}
