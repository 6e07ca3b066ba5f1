/*
 * Drives Heyzap ads from one scene instance. Start launches the SDK, registers the interstitial
 * and incentivized listeners, fetches an incentivized ad, shows a bottom banner and starts a
 * 25-second timer. Interstitials go out through showAd only when that timer has run out and one is
 * available. Each shown interstitial and each completed incentivized view restarts the timer, so
 * an interstitial waits at least 25 seconds after game start or after the previous such ad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Heyzap;
using System;

public class AdManager : MonoBehaviour {
	private const int startGameDelayTime=25;
	private const int ad2adDelayTime=25;
	public static AdManager instance;
	/// <summary>
	/// False until the Invoke scheduled by reklamAralariAyarlamasi fires; canShowAd needs it true.
	/// </summary>
	bool timeCheck;
	Action adSuccess;
	/// <summary>
	/// Stored GDPR consent flag
	/// </summary>
	int HAS_ACCEPTED_GDPR {
		get { return PlayerPrefs.GetInt ("HAS_ACCEPTED_GDPR",0); }
		set { PlayerPrefs.SetInt ("HAS_ACCEPTED_GDPR", value); }
	}
	private void Awake()
	{
		// Set in Awake so other objects can reach this instance from their own Start; a later
		// instance would replace it.
		instance=this;
	}
	void Start () {
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
		// set callbacks for incentivized video
		HZIncentivizedAd.AdDisplayListener incentivizedListener = (adState, adTag) => {
			// Only a completed view grants the reward; every other state does nothing here.
			if (adState.Equals("incentivized_result_complete")){
				onIncentivizedAdSuccess();
			}
				
			if (adState.Equals ("available")) {
			}
		};

		HZInterstitialAd.AdDisplayListener listener = delegate (string adState, string adTag) {
			if (adState.Equals ("hide")) {
			}
			if (adState.Equals ("available")) {	
			}
		};

		HZInterstitialAd.SetDisplayListener (listener);
		HZIncentivizedAd.SetDisplayListener (incentivizedListener);
		fetchIncentivizedAd();

		HZBannerShowOptions showOptions;

        showOptions = new HZBannerShowOptions ();
		showOptions.Position = HZBannerShowOptions.POSITION_BOTTOM;
		
		HZBannerAd.ShowWithOptions (showOptions);
		
		reklamAralariAyarlamasi(startGameDelayTime);

		if(HAS_ACCEPTED_GDPR==0){
			HAS_ACCEPTED_GDPR = 1;
			HeyzapAds.SetGdprConsent(true);
		}

	}
	public void reklamAralariAyarlamasi(int delayTime){
		timeCheck=false;
		// Cancelling first keeps a single pending timer, so a restart can't be cut short by an
		// older, earlier-firing Invoke re-enabling ads.
		CancelInvoke("timeCheckActivate");
		Invoke("timeCheckActivate",delayTime);
	}
	void timeCheckActivate(){
		timeCheck=true;
	}
	
	/// <summary>
	/// Heyzap Reklam gösterme fonksiyonu
	/// </summary>
	public void showAd(){
		Debug.Log("Try showing Ad");
		if(canShowAd()){
			HZInterstitialAd.Show ();
			// Restarting the timer after showing blocks another interstitial for 25 seconds.
			reklamAralariAyarlamasi(ad2adDelayTime);
		}
		
	}
	public bool canShowAd(){
		Debug.Log("timeCheck : "+timeCheck);
		Debug.Log("isInterstitialAdAvailable : "+isInterstitialAdAvailable());
		if(timeCheck && isInterstitialAdAvailable()){
			return true;
		}
		return false;
	}
	public void showIncentivizedAd(){
		if (HZIncentivizedAd.IsAvailable ()) {
			HZIncentivizedAd.Show ();
		}
	}
	public void fetchIncentivizedAd(){
		if (!(HZIncentivizedAd.IsAvailable ()))
			HZIncentivizedAd.Fetch ();
	}
	public bool isIncentivizedAvailable(){
		return HZIncentivizedAd.IsAvailable (); //TRUE or FALSE
	}
	public bool isInterstitialAdAvailable(){
		return HZInterstitialAd.IsAvailable (); //TRUE or FALSE
	}
	/// <summary>
	/// Dolu Hediye reklamı kullanıcı kazandığı zaman çalışan fonksiyon
	/// Heyzap IncentivizedAdDisplayListener üzerinden gelen 
	/// </summary>
	public void onIncentivizedAdSuccess(){
		reklamAralariAyarlamasi(ad2adDelayTime);
		// The callback runs once and is then cleared, so a later reward can't repeat it.
		if(adSuccess!=null) {
			adSuccess();
			adSuccess=null;
		}
		// Fetching right away prepares the next rewarded ad.
		HZIncentivizedAd.Fetch();
	}
	
}
