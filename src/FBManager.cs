/*
 * Reports purchases and finished levels to FB as named app events carrying ids or names, and posts
 * a level's time to the feed when someone is logged in. Awake keeps one instance across scene
 * loads, and login and feed answers both reach onFBResult, which only logs an error text.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sign-in, score sharing and the app events of purchases and finished levels.
/// </summary>
public class FBManager : MonoBehaviour
{
	public static FBManager instance;

	void Awake ()
	{
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	public void sendCharEvent (int _charId)
	{
		// The pilot goes out as its AllTypes.pilots name, while planes and skins go as numbers.
		FB.LogAppEvent ("buyChar", new Dictionary<string, object> { { "char", Common.getCharNameFromId (_charId) } });
	}

	public void sendPlaneEvent (int _planeId)
	{
		FB.LogAppEvent ("buyPlane", new Dictionary<string, object> { { "plane", _planeId } });
	}

	public void sendPlaneSkinEvent (int _planeId, int _skinId)
	{
		FB.LogAppEvent ("buyPlaneSkin", new Dictionary<string, object> { { "plane", _planeId }, { "skin", _skinId } });
	}

	public void sendPlaneUpgradeEvent (int _planeId, int _skill, int _value)
	{
		// The skill is sent as its XML tag from Settings, not as its number.
		FB.LogAppEvent ("buyUpgrade", new Dictionary<string, object> { { "plane", _planeId }, { "skill", Settings.getSkillXMLTag (_skill) }, { "value", _value } });
	}

	public void sendLevelFinishedEvent (int _levelId)
	{
		FB.LogAppEvent ("levelFinished", new Dictionary<string, object> { { "level", _levelId } });
	}

	/// <summary>
	/// False when nobody is logged in, so the caller can offer the login.
	/// </summary>
	public bool shareScoreOnFB (int _level, string _time)
	{
		if (!FB.IsLoggedIn) {
			return false;
		}
		FB.Feed ("Level " + _level + ": " + _time, onFBResult);
		return true;
	}

	public void CallFBLogin ()
	{
		FB.Login ("publish_actions", onFBResult);
	}

	void onFBResult (string _error)
	{
		if (_error != null) {
			Debug.Log ("FB: " + _error);
		}
	}
}
