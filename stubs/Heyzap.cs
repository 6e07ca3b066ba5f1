// Stand-in for the Heyzap ad SDK: there is no ad network here, so it logs each ad it would show and tells the
// listeners what a shown ad reports.
using UnityEngine;

namespace Heyzap {
	public static class HeyzapAds {
		public const int FLAG_NO_OPTIONS = 0;
		internal static bool started;
		public static void Start(string publisher_id, int options) {
			started = true;
			HZIncentivizedAd.loaded = false;
			Debug.Log("Heyzap started for " + publisher_id);
		}
		public static void SetGdprConsent(bool gdprConsentGranted) => Debug.Log("Heyzap GDPR consent: " + gdprConsentGranted);
	}

	public static class HZInterstitialAd {
		public delegate void AdDisplayListener(string state, string tag);
		static AdDisplayListener listener;
		public static void SetDisplayListener(AdDisplayListener l) => listener = l;
		/// <summary>
		/// Interstitials count as available as soon as Heyzap starts, with no fetch, unlike the
		/// real SDK, which needs an ad loaded first.
		/// </summary>
		public static bool IsAvailable() => HeyzapAds.started;
		public static void Show() {
			Debug.Log("Heyzap interstitial shown");
			listener?.Invoke("show", null);
			listener?.Invoke("hide", null);
		}
	}

	public static class HZIncentivizedAd {
		public delegate void AdDisplayListener(string state, string tag);
		static AdDisplayListener listener;
		internal static bool loaded;
		public static void SetDisplayListener(AdDisplayListener l) => listener = l;
		public static bool IsAvailable() => loaded;
		public static void Fetch() { loaded = true; Debug.Log("Heyzap rewarded video fetched"); }
		public static void Show() {
			loaded = false;
			Debug.Log("Heyzap rewarded video shown");
			listener?.Invoke("show", null);
			listener?.Invoke("incentivized_result_complete", null);
			listener?.Invoke("hide", null);
		}
	}

	public class HZBannerShowOptions {
		public const string POSITION_BOTTOM = "bottom";
		public string Position;
	}

	public static class HZBannerAd {
		public static void ShowWithOptions(HZBannerShowOptions showOptions) => Debug.Log("Heyzap banner shown at the " + showOptions.Position);
	}
}
