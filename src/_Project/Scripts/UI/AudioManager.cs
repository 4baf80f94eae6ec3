/*
 * A lazily created audio singleton that persists across scenes. It has one AudioSource for
 * one-shot effects, one for background music and one more per named track path. Clips are loaded
 * from Resources by path on every call. The background volume is the track volume set at play time
 * times the global bgMusicVolume, so changing either one keeps the other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	static AudioManager m_Instance;
	public static AudioManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				GameObject go = new GameObject("AudioManager");
				DontDestroyOnLoad(go);
				m_Instance = go.AddComponent<AudioManager>();
				// Both sources are created with the instance, before any caller can reach them.
				m_Instance.m_effectSource = go.AddComponent<AudioSource>();
				m_Instance.m_bgSource = go.AddComponent<AudioSource>();
			}
			return m_Instance;
		}
	}

	AudioSource m_effectSource;
	AudioSource m_bgSource;
	float m_bgVolume = 1f;
	float m_bgTrackVolume = 1f;
	readonly Dictionary<string, AudioSource> m_tracks = new Dictionary<string, AudioSource>();

	// the background music's volume, on top of the volume of the track
	public float bgMusicVolume
	{
		get { return m_bgVolume; }
		set
		{
			m_bgVolume = value;
			// For example, a track volume of 0.5 and a bgMusicVolume of 0.8 give a source volume
			// of 0.4.
			m_bgSource.volume = m_bgTrackVolume * m_bgVolume;
		}
	}

	public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
	{
		AudioClip clip = Resources.Load<AudioClip>(path);
		// The clip is loaded before any delay. A positive delay defers playing through a
		// coroutine, and zero or negative plays at once.
		if (delay > 0f)
		{
			StartCoroutine(DelayPlay(clip, volume, delay));
		}
		else
		{
			// PlayOneShot lets effects overlap on one source instead of cutting each other off.
			m_effectSource.PlayOneShot(clip, volume);
		}
	}

	IEnumerator DelayPlay(AudioClip clip, float volume, float delay)
	{
		yield return new WaitForSeconds(delay);
		m_effectSource.PlayOneShot(clip, volume);
	}

	public void PlayBgMusic(AudioClip clip, bool loop = true)
	{
		// A track volume of 1 leaves bgMusicVolume alone to set the level.
		PlayBg(clip, loop, 1f);
	}

	// a named track ("clock"), or the background music when isBgMusic
	public void PlayMusic(string path, float volume = 1f, bool loop = true, bool isBgMusic = false)
	{
		AudioClip clip = Resources.Load<AudioClip>(path);
		if (isBgMusic)
		{
			PlayBg(clip, loop, volume);
			return;
		}
		AudioSource source;
		// Each path gets its own source, reused by later calls, so replaying a path restarts it
		// and StopMusicByPath can find it.
		if (!m_tracks.TryGetValue(path, out source))
		{
			source = gameObject.AddComponent<AudioSource>();
			m_tracks[path] = source;
		}
		source.clip = clip;
		source.volume = volume;
		source.loop = loop;
		source.Play();
	}

	public void StopMusicByPath(string path)
	{
		AudioSource source;
		// A path never played as a track is ignored.
		if (m_tracks.TryGetValue(path, out source))
		{
			source.Stop();
		}
	}

	void PlayBg(AudioClip clip, bool loop, float volume)
	{
		m_bgTrackVolume = volume;
		m_bgSource.clip = clip;
		m_bgSource.loop = loop;
		m_bgSource.volume = m_bgTrackVolume * m_bgVolume;
		m_bgSource.Play();
	}
}
