/*
 * Static analytics calls whose shown bodies only write Debug.Log lines; nothing here sends data
 * anywhere. Most calls log only while the shared debugMessages flag is true. The flag starts true
 * and SetDebugLogEnabled changes it. InitFlurry and InitFirebase log regardless of the flag, and
 * InitUnityAnalytics does nothing. Every member is static, so callers never need the Singleton
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.zaltelio.standards {
	public class Analytics : Singleton<Analytics> {

		/// <summary>
		/// Static, so one call to SetDebugLogEnabled affects logging for every caller.
		/// </summary>
		static bool debugMessages = true;
		
		/// <summary>
		/// Kept for older callers and forwards to InitFlurry.
		/// </summary>
		[System.ObsoleteAttribute("Use the specific methods for each analytics system")]
		public static void Init (string apiKey) {
			InitFlurry(apiKey);
		}

		public static void InitFlurry (string apiKey) {
			Debug.Log("Analytics.InitFlurry with api Key: " + (string.IsNullOrEmpty(apiKey) ? "<none>" : "<set>"));
		}

		public static void InitUnityAnalytics (string appID) {

		}

		public static void InitFirebase () {
			Debug.Log("Analytics.InitFirebase()");
		}

		public static void SetUserID (string userID) {
			if(debugMessages) {
				Debug.Log("Analytics.SetUserID: " + userID);
			}
		}

		public static void SetDebugLogEnabled (bool shouldEnable) {
			debugMessages = shouldEnable;
		}

		public static void SetGender (bool isMale) {
			if(debugMessages) {
				Debug.Log("Analytics.SetGender: isMale ? " + isMale);
			}
		}

		public static void SetAge (int age) {
			if(debugMessages) {
				Debug.Log("Analytics.SetAge: " + age);
			}
		}

		public static void SetBirthYear (int birthYear) {
			if(debugMessages) {
				Debug.Log("Analytics.SetBirthYear: " + birthYear);
			}
		}

		public static void LogEvent(string eventName) {
			if(debugMessages) {
				Debug.Log("Analytics.LogEvent: " + eventName);
			}
		}

		public static void LogEvent(string eventName, bool isTimed) {
			if(debugMessages) {
				Debug.Log("Analytics.LogEvent: " + eventName + " isTimed: " + isTimed);
			}
		}

		public static void LogEvent(string eventName, Dictionary<string, string> parameters) {
			if(debugMessages) {
				// The parameters are formatted only inside the flag check, so nothing is formatted
				// while logging is off.
				Debug.Log("Analytics.LogEvent: " + eventName + " parameters: " + parameters.ToDebugString());
			}
		}

		public static void LogEvent(string eventName, Dictionary<string, string> parameters, bool isTimed) {
			if(debugMessages) {
				Debug.Log("Analytics.LogEvent: " + eventName + " parameters: " + parameters.ToDebugString() + " isTimed: " + isTimed);
			}
		}

		public static void LogTransaction (string productID, decimal price, string currency, string receipt, string signature) {
			if(debugMessages) {
				// decimal.ToString() uses the current culture. Receipt and signature are written
				// to the log as given while logging is on.
				Debug.Log(string.Format("Analytics.LogTransaction: ProductID: {0} Price {1} Currency {2} Receipt {3} Signature {4}", productID, price.ToString(), currency, receipt, signature));
			}
		}

		/// <summary>
		/// Nothing here records whether a matching timed LogEvent was started; the name is only
		/// logged.
		/// </summary>
		public static void EndTimedEvent (string eventName) {
			if(debugMessages) {
				Debug.Log("Analytics.EndTimedEvent: " + eventName);
			}
		}

		public static void EndTimedEvent (string eventName, Dictionary<string, string> parameters) {
			if(debugMessages) {
				Debug.Log("Analytics.EndTimedEvent: " + eventName + " parameters: " + parameters.ToDebugString());
			}
		}
	}
}
