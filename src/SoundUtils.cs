using UnityEngine;

/// <summary>
/// Plays the menu or the game track and keeps the music and effects switches in the saved status
/// values "music" and "fx".
/// </summary>
public class SoundUtils : MonoBehaviour
{
	public static SoundUtils instance;
	public const int STATE_MENU = 0;
	public const int STATE_GAME = 1;
	public AudioSource menuMusic;
	public AudioSource gameMusic;
	private int musicState = STATE_MENU;

	void Awake ()
	{
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	public void setMusicState (int _state)
	{
		musicState = _state;
		playMusic ();
		// Called when a scene starts, so the new scene's effect sources follow the switch too.
		applyFx ();
	}

	public bool getMusic ()
	{
		return GameData.getStatusValue ("music") == 1;
	}

	public void setMusic (bool _state)
	{
		GameData.setStatusValue ("music", _state ? 1 : 0, "equal");
		playMusic ();
	}

	public bool getFx ()
	{
		return GameData.getStatusValue ("fx") == 1;
	}

	public void setFx (bool _state)
	{
		GameData.setStatusValue ("fx", _state ? 1 : 0, "equal");
		applyFx ();
	}

	private void playMusic ()
	{
		AudioSource track = (musicState == STATE_GAME) ? gameMusic : menuMusic;
		AudioSource other = (musicState == STATE_GAME) ? menuMusic : gameMusic;
		other.Stop ();
		if (!getMusic ()) {
			track.Stop ();
		} else if (!track.isPlaying) {
			track.Play ();
		}
	}

	/// <summary>
	/// Effects off silences every audio source but the two tracks.
	/// </summary>
	private void applyFx ()
	{
		foreach (AudioSource source in FindObjectsOfType(typeof(AudioSource))) {
			if (source != menuMusic && source != gameMusic) {
				source.volume = getFx () ? 1f : 0f;
			}
		}
	}
}
