/*
 * Keeps one persistent audio object that plays music on its own AudioSource and short clips on a
 * small pool of added sources. Awake keeps the first instance, destroys later duplicates, loads
 * the saved mute flag and builds the pool. Callers reach it through GetInstance. The mute setter
 * pauses the global listener, stops or resumes music and saves the choice to Profile.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake, so GetInstance returns null before that.
    /// </summary>
    static SoundManager instance;
	AudioSource[] soundChannels;
    AudioClip musicClip;

    public AudioClip victory;
    public AudioClip fail;

    public bool _mute;
    AudioSource currentMusic;

    public int maxSoundChannels = 4;

    public static SoundManager GetInstance()
    {
        return instance;
    }

    public bool mute
    {
        get
        {
            return _mute;
        }

        set
        {
            _mute = value;

            if (_mute)
            {
                AudioListener.pause = true;
                this.StopMusic();
            }
            else
            {
                AudioListener.pause = false;

                // Resumes the clip last passed to PlayMusic, which is stored even while muted.
                if (currentMusic && !currentMusic.isPlaying)
                {
                    currentMusic.clip = musicClip;
                    currentMusic.Play();
                }
            }

            Profile.SaveSoundMute(_mute);
        }
    }

	void Awake()
	{
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        instance = this;

        _mute = Profile.LoadSoundMute();

        DontDestroyOnLoad(this.gameObject);
        TouchMusicSource();
		InitSoundChannels();
	}

    void InitSoundChannels()
    {
        soundChannels = new AudioSource[maxSoundChannels];
        for (int i = 0; i < maxSoundChannels; ++i)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.priority = 100; // 256 is lowest 
            soundChannels[i] = source;
        }
    }

    AudioSource FindFreeSource()
    {
        for (int i = 0; i < maxSoundChannels; ++i)
        {
            AudioSource source = soundChannels[i];
            if (!source.isPlaying)
                return source;
        }
        return null;
    }
	
    void TouchMusicSource()
    {
        if (currentMusic == null)
        {
            currentMusic = GetComponent<AudioSource>();
            // Music is not scaled by AudioListener.volume, unlike the pooled sources.
            currentMusic.ignoreListenerVolume = true;
        }
    }

	public void PlayMusic(AudioClip musicClip)
	{
        // Stored before the mute check so that unmuting can later start this clip.
        this.musicClip = musicClip;

		if (musicClip == null || _mute)
			return;

		if (currentMusic == null)
			TouchMusicSource();

        // Swaps only a different clip, so repeating a call with the current track does not restart
        // it.
        if (currentMusic && currentMusic.clip != musicClip)
        {
            currentMusic.Stop();
            currentMusic.clip = musicClip;
        }

        if (!currentMusic.isPlaying)
            currentMusic.Play();
	}

    public void StopMusic()
	{
        if (currentMusic)
        {
            currentMusic.Stop();
            currentMusic.clip = null;
        }
	}

    public void PlayOneShot(AudioClip clip)
    {
        PlayOneShot(clip, 1.0f);
    }

	public void PlayOneShot(AudioClip clip, float pitch)
	{		
		if (mute)
			return;

        AudioSource source = FindFreeSource();
        // With the default 4 channels, a fifth overlapping clip is dropped.
        if (source == null)
            return; // all source busy

        source.clip = clip;
        source.pitch = pitch;
		source.Play();
    }
}
