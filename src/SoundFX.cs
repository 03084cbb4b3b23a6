/*
 * Holds the scene's shared audio sources behind a static instance set in Awake. It plays the
 * countdown when level_base starts outside demo state with effects on, and raises the coin pitch
 * for coins collected close together.
 */
using UnityEngine;

public class SoundFX : MonoBehaviour
{

	public static SoundFX instance;
	public AudioSource crash;
	public AudioSource collect;
	public AudioSource waterSplash;
	public AudioSource clock;
	public AudioSource coin;
	public AudioSource timebonus;
	public AudioSource cash;
	public AudioSource boost;
	public AudioSource boostup;
	public AudioSource countdown;
	public AudioSource successFinish;
	public AudioSource successStart;
	public AudioSource fail;
	public AudioSource pause;
	public float collectPitch = 1f;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{

		if (Application.loadedLevelName == "level_base" && !LevelProperties.demoLevelState && SoundUtils.instance.getFx ()) {
			instance.countdown.Play ();
		}

	}

	void Update ()
	{
		if (collectPitch <= 0f) {
			coin.pitch = 1f;
		} else {
			collectPitch -= Time.deltaTime;
		}
	}

	public void collectCoin ()
	{
		// Each coin raises the pitch by 0.122461 and restarts a one-second countdown in
		// collectPitch. Coins under a second apart climb in pitch; after a gap, Update resets the
		// pitch to 1.
		coin.pitch += 0.122461f;
		coin.Play ();
		collectPitch = 1f;
	}

	public void playBoost (float _vol)
	{
		if (!boost.isPlaying) {
			boost.volume = _vol;
			boost.Play ();
		}
	}
}
