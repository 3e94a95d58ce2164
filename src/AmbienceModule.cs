/*
 * Plays named music clips on one AudioSource that persists across scenes. Names are mapped to
 * clips once in Awake, and a running fade-out coroutine is cut short when an instant switch
 * starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AmbienceModule : MonoBehaviour {
	AudioSource audioSource;
	[SerializeField] List<MusicByName> musicList;
	Dictionary<string, AudioClip> musicDict;

	void Awake() {
		audioSource = GetComponent<AudioSource>();
		musicDict = new Dictionary<string, AudioClip>();
		foreach (MusicByName musicData in musicList) {
			musicDict[musicData.name] = musicData.audio;
		}

		DontDestroyOnLoad(gameObject);
	}

	public void playMusicInstant(string musicName) {
		// Stops a running fade first, since it would otherwise keep lowering the new clip's volume
		// after it is reset to 1.
		StopCoroutine("playFadeOut");
		audioSource.Stop();
		audioSource.volume = 1.0f;
		audioSource.clip = musicDict[musicName];
		audioSource.Play();
	}

	public void fadeOutMusic(float time) {
		StartCoroutine("playFadeOut", time);
	}

	IEnumerator playFadeOut(float time) {
		float fadeSpeed = 1 / time;
		while (audioSource.volume > 0.0f) {
			audioSource.volume -= fadeSpeed * Time.deltaTime;
			yield return null;
		}
		audioSource.Stop();
	}
};
	
[System.Serializable]
public class MusicByName {
	public string name;
	public AudioClip audio;
}
