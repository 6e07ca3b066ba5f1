// Stand-in for the GameAnalytics SDK's native part: there is no analytics server here, so it logs what it would send.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameAnalyticsSDK {
	public static class GameAnalytics {
		public static void Initialize() => Debug.Log("GameAnalytics initialized");
	}
}

namespace GameAnalyticsSDK.Wrapper {
	public static class GA_Wrapper {
		/// <summary>
		/// The fields dictionary is dropped here; the real wrapper sends it along with the event.
		/// </summary>
		public static void AddProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, IDictionary<string, object> fields) =>
			Log(progressionStatus, "", progression01, progression02, progression03);

		public static void AddProgressionEventWithScore(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score, IDictionary<string, object> fields) =>
			Log(progressionStatus, " score " + score, progression01, progression02, progression03);

		static void Log(GAProgressionStatus status, string score, params string[] tiers) =>
			Debug.Log("GameAnalytics progression " + status + " " + string.Join(":", tiers.Where(t => t != null)) + score);
	}
}
