using UnityEngine;
using System.Collections;
using ChartboostSDK;

/// <summary>
/// Shows the interstitials at app start and after a race, only when one is cached.
/// </summary>
public class ChartBoostUtils : MonoBehaviour
{
	public static ChartBoostUtils instance;
	public const string LOCATION_APP_START = "AppStart";
	public const string LOCATION_AFTER_RACE = "AfterRace";
	private IEnumerator afterRaceCoroutine;

	void Awake ()
	{
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	void Start ()
	{
		Chartboost.didDismissInterstitial += onInterstitialClosed;
		Chartboost.didFailToLoadInterstitial += onInterstitialFailed;
	}

	/// <summary>
	/// True only when a cached app-start ad was shown; otherwise one is cached for the next start.
	/// </summary>
	public bool showInterstitialAppStart ()
	{
		if (Chartboost.hasInterstitial (LOCATION_APP_START)) {
			Chartboost.showInterstitial (LOCATION_APP_START);
			return true;
		}
		Chartboost.cacheInterstitial (LOCATION_APP_START);
		return false;
	}

	/// <summary>
	/// The coroutine runs once the ad is dismissed or fails, or at once when none is cached.
	/// </summary>
	public void showInterstitialAfterRace (IEnumerator _coroutine)
	{
		if (Chartboost.hasInterstitial (LOCATION_AFTER_RACE)) {
			afterRaceCoroutine = _coroutine;
			Chartboost.showInterstitial (LOCATION_AFTER_RACE);
		} else {
			Chartboost.cacheInterstitial (LOCATION_AFTER_RACE);
			StartCoroutine (_coroutine);
		}
	}

	void onInterstitialClosed (string _location)
	{
		if (_location == LOCATION_AFTER_RACE && afterRaceCoroutine != null) {
			StartCoroutine (afterRaceCoroutine);
			afterRaceCoroutine = null;
		}
	}

	void onInterstitialFailed (string _location, CBImpressionError _error)
	{
		Debug.Log ("chartboost " + _location + " failed: " + _error);
		onInterstitialClosed (_location);
	}
}
