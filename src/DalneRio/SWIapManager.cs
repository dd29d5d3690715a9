/*
 * Pulls the receipt and signature out of a Unity purchase receipt, then posts them with the
 * configured app id to a remote verification endpoint. GetTransactionReceipt and
 * GetTransactionSignature both parse the outer JSON and read its "Payload" string. They parse that
 * string as JSON again and return its "json" or "signature" field, and those two strings are what
 * VerifyPurchase expects. The two VerifyPurchase overloads are coroutines that differ only in how
 * they hand back the boolean outcome. They must be driven by a MonoBehaviour's StartCoroutine.
 */
using UnityEngine;
using System.Collections;

namespace DalneRio {
	public sealed class SWIapManager : MonoBehaviour {
		/// <summary>
		/// Base address of the verification server; each VerifyPurchase overload appends the
		/// endpoint path to it.
		/// </summary>
		private const string paymentAuthenticationServerURL = "https://payval.example";

        /// <summary>
        /// Posts receipt, app id and signature as a form and waits for the reply. It then passes
        /// the outcome of LANRENOCore.VerifyPurchaseParseResult to the callback, once the request
        /// is done. Interpreting request errors is left to VerifyPurchaseParseResult.
        /// </summary>
        public static IEnumerator VerifyPurchase(string productId, string receipt, string signature, System.Action<bool> callback) {
            string appId = LANRENOData.Instance.swAndroidAppId;
            string targetUrl = paymentAuthenticationServerURL+"/gp_verify.php";
            LANRENODebug.Log("LANRENO Verify Purchase");
            WWWForm wf = new WWWForm();
            wf.AddField("receipt", receipt);
            wf.AddField("appid", appId);
            wf.AddField("signature", signature);
            WWW www = new WWW(targetUrl, wf);
            // Yields one frame at a time for as long as the request takes.
            while (!www.isDone) {
                yield return null;
            }
            callback(LANRENOCore.VerifyPurchaseParseResult(productId, www));
            yield break;
        }

        /// <summary>
        /// Mutable holder that lets a coroutine hand back a result, since C# iterators cannot have
        /// out parameters. val starts false and stays false until a verification finishes.
        /// </summary>
        public class VerifyResult {
            public bool val;
            public VerifyResult() {
                val = false;
            }
        }

        /// <summary>
        /// Sends the same request as the callback overload but writes the outcome into ret.val.
        /// Callers yield on this coroutine and then read ret.val.
        /// </summary>
        public static IEnumerator VerifyPurchase(string productId, string receipt, string signature, VerifyResult ret) {
            string appId = LANRENOData.Instance.swAndroidAppId;
            string targetUrl = paymentAuthenticationServerURL+"/gp_verify.php";
            LANRENODebug.Log("LANRENO Verify Purchase");
            WWWForm wf = new WWWForm();
            wf.AddField("receipt", receipt);
            wf.AddField("appid", appId);
            wf.AddField("signature", signature);
            WWW www = new WWW(targetUrl, wf);
            while (!www.isDone) {
                yield return null;
            }

            ret.val = LANRENOCore.VerifyPurchaseParseResult(productId, www);
            yield break;
        }

        /// <summary>
        /// Returns string.Empty if parsing or the field lookup throws at either level. The inner
        /// catch logs a missing "json" field and the outer one logs a missing Payload, so callers
        /// must treat an empty result as failure.
        /// </summary>
        public static string GetTransactionReceipt(string unityProductReceipt) {
            string transactionReceipt = string.Empty;
            try {
                JSONObject receipt = new JSONObject(unityProductReceipt);
                string payload = LANRENOCore.JsonParseString(receipt, "Payload", true);
                // Payload is itself a JSON document stored as a string, so it is parsed a second
                // time.
                try {
                    JSONObject pay = new JSONObject(payload);
                    transactionReceipt = LANRENOCore.JsonParseString(pay, "json", true);
                } catch(System.Exception) {
                    LANRENODebug.LogError("LANRENO GetTransactionReceipt Error: Missing json in Payload");
                }
            } catch(System.Exception) {
                LANRENODebug.LogError("LANRENO GetTransactionReceipt Error: Missing Payload");
            }
            return transactionReceipt;
        }

        /// <summary>
        /// Uses the same two-level parse as GetTransactionReceipt, but returns the Payload's
        /// "signature" field, or string.Empty on failure.
        /// </summary>
        public static string GetTransactionSignature(string unityProductReceipt) {
            string transactionSignature = string.Empty;
            try {
                JSONObject receipt = new JSONObject(unityProductReceipt);
                string payload = LANRENOCore.JsonParseString(receipt, "Payload", true);
                try {
                    JSONObject pay = new JSONObject(payload);
                    transactionSignature = LANRENOCore.JsonParseString(pay, "signature", true);
                } catch {
                    LANRENODebug.LogError("LANRENO GetTransactionReceipt Error: Missing signature in Payload");
                }
            } catch(System.Exception) {
                LANRENODebug.LogError("LANRENO GetTransactionReceipt Error: Missing Payload");
            }
            return transactionSignature;
        }
    }
}
