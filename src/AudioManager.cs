/*
 * Provides static sound and music playback through one AudioManager per scene. The first instance
 * to wake becomes the shared Instance, loads both mute flags from PlayerPrefs and starts the "bgm"
 * clip. Effects are played on whichever pooled source is idle, and clips are found by name in the
 * clips list. Mute changes are saved at once, so they persist into the next session.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioSource[] SoundSourceList;
    public AudioSource MusicSource;

    public List<AudioClip> clips = new List<AudioClip>();

    private static AudioManager Instance { get; set; }
    public static bool SoundMute { get; private set; }
    public static bool MusicMute { get; private set; }

    /// <summary>
    /// Returns the first source in the list that is not playing. When all of them are busy, index
    /// stays 0 and the first source is reused, so a new sound can cut off the oldest slot.
    /// </summary>
    private static AudioSource UnusedSoundSource
    {
        get
        {
            if (Instance == null)
                return null;

            int index = 0;
            for (int i = 0; i < Instance.SoundSourceList.Length; i++)
            {
                if (!Instance.SoundSourceList[i].isPlaying)
                {
                    index = i;
                    break;
                }
            }
            return Instance.SoundSourceList[index];
        }
    }

    public static AudioSource DefaultMusicSource
    {
        get
        {
            if (Instance == null)
                return null;

            return Instance.MusicSource;
        }
    }

    void Awake()
    {
        // A later copy of the object destroys itself, so only the first Instance ever plays audio.
        if(Instance)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        // A stored 1 means muted. A missing key reads as 0, so both start unmuted.
        SoundMute = PlayerPrefs.GetInt("SoundMute", 0) == 1;
        MusicMute = PlayerPrefs.GetInt("MusicMute", 0) == 1;
        MusicSource.mute = MusicMute;
        PlayMusic("bgm");
    }

    public static void PlaySound(string clipName,bool loop = false)
    {
        if (Instance == null)
            return;
        // Find returns null when no clip has that name, and the null clip is then passed on to the
        // source.
        AudioClip clip = Instance.clips.Find(p => p.name == clipName);
        PlaySound(clip,loop);
    }

    public static void PlaySound(AudioClip clip, bool loop = false)
    {
        // Sound mute only blocks new sounds; a looping sound that is already playing keeps going.
        if (SoundMute)
            return;

        AudioSource audio = UnusedSoundSource;
        if(audio)
        {
            
            // Only looping sounds are assigned to audio.clip. A PlayOneShot call leaves the clip
            // unchanged, so StopSound by name can find loops but not one-shots.
            if(loop)
            {
                audio.clip = clip;
                audio.loop = true;
                audio.Play();
            }
            else
            {
                audio.PlayOneShot(clip);
            }
            
        }
    }

    public static void StopSound(string clipName = null)
    {
        if (Instance == null)
            return; 

        // A null or empty name stops every effect source, whatever it is playing.
        if(string.IsNullOrEmpty(clipName))
        {
            for (int i = 0, imax = Instance.SoundSourceList.Length; i < imax; i++)
            {
                AudioSource audio = Instance.SoundSourceList[i];
                audio.Stop();
            }
        }
        else
        {
            for (int i = 0, imax = Instance.SoundSourceList.Length; i < imax; i++)
            {
                AudioSource audio = Instance.SoundSourceList[i];
                if (audio.clip != null && audio.clip.name == clipName)
                {
                    audio.Stop();
                }
            }
        }
    }

    public static void PlayMusic(string clipName,bool loop = true)
    {
        if (Instance == null)
            return; 
        AudioClip clip = Instance.clips.Find(p => p.name == clipName);
        PlayMusic(clip,loop);
    }

    public static void PlayMusic(AudioClip clip, bool loop = true)
    {
        AudioSource audio = DefaultMusicSource;
        if (audio)
        {
            audio.clip = clip;
            audio.loop = loop;
            audio.Play();
        }
    }

    public static void SetSoundMute(bool b)
    {
        SoundMute = b; 
        PlayerPrefs.SetInt("SoundMute", b ? 1 : 0);
    }

    /// <summary>
    /// Music is muted rather than stopped, so it keeps its place and resumes when unmuted.
    /// </summary>
    public static void SetMusicMute(bool b)
    {
        MusicMute = b;
        PlayerPrefs.SetInt("MusicMute", b ? 1 : 0);
        AudioSource audio = DefaultMusicSource;
        if (audio)
            audio.mute = b;
    }
}
