using UnityEngine;

/// <summary>
/// Plays the sound effects and the BGM from Resources/Sound through one AudioSource.
/// </summary>
public class SoundManager : SMonoBehaviour<SoundManager> {

	AudioSource source;

	void Awake () {
		source = GetComponent<AudioSource>();
		if (source == null) source = gameObject.AddComponent<AudioSource>();
	}

	void Start () {
		DontDestroyOnLoad(gameObject);
	}

	public void PlaySE (int n) {
		source.PlayOneShot(Resources.Load<AudioClip>("Sound/SE" + n));
	}

	public void PlayBGM (int n) {
		source.clip = Resources.Load<AudioClip>("Sound/BGM" + n);
		source.loop = true;
		source.Play();
	}
}
