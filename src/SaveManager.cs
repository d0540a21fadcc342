/*
 * Holds the sound, vibration and tutorial flags in one instance and writes each change to
 * PlayerPrefs; Awake keeps the first instance, removes later copies, and reloads all four flags,
 * each defaulting to true when its key is absent.
 */
using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs: sound, vibrations and whether the qualification and
/// race tutorials are still to be shown.
/// </summary>
public class SaveManager : MonoBehaviour {

	public static SaveManager instance;

	private bool _sound = true;
	private bool _vibrations = true;
	public bool tutoQualif = true;
	public bool tutoRace = true;

	public bool sound {
		get {
			return _sound;
		}
		set {
			_sound = value;
			PlayerPrefs.SetInt("sound", (_sound ? 1 : 0));
			PlayerPrefs.Save();
		}
	}

	public bool vibrations {
		get {
			return _vibrations;
		}
		set {
			_vibrations = value;
			PlayerPrefs.SetInt("vibrations", (_vibrations ? 1 : 0));
			PlayerPrefs.Save();
		}
	}

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(this);
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this);

		_sound = PlayerPrefs.GetInt("sound", 1) == 1;
		_vibrations = PlayerPrefs.GetInt("vibrations", 1) == 1;
		tutoQualif = PlayerPrefs.GetInt("tutoQualif", 1) == 1;
		tutoRace = PlayerPrefs.GetInt("tutoRace", 1) == 1;
	}

	/// <summary>
	/// Unlike the sound and vibration setters, the tutorial setters don't call PlayerPrefs.Save, so
	/// their write waits for the next save.
	/// </summary>
	public void setTutoQualif(bool show) {
		tutoQualif = show;
		PlayerPrefs.SetInt("tutoQualif", (show ? 1 : 0));
	}

	public void setTutoRace(bool show) {
		tutoRace = show;
		PlayerPrefs.SetInt("tutoRace", (show ? 1 : 0));
	}
}
