/*
 * Keeps one shared sound player. The first instance to wake is the one GetInstance returns, and
 * any later one destroys its own object. Effects play from audiosources by fixed slot (0 bells,
 * 1–2 buttons, 3 fail, 4 clap), and each takes the current effects volume at the moment it starts.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;

    public int currentAudio;

    public AudioSource[] audiosources;
    public AudioSource bgSource;

    private float sfxVolume, musicVolume;

    private void Awake()
    {
        sfxVolume = 0.5f;
        musicVolume = 0.5f;

        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
            instance = this;
    }

    public static SoundManager GetInstance()
    {
        return instance;
    }

    private void Update()
    {
    }

    public void SetSfxVolume(float val)
    {
        sfxVolume = val;
    }

    public void SetMusicolume(float val)
    {
        musicVolume = val;
        // Music volume applies to the background source at once, whereas effects volume only takes
        // hold on the next sound played.
        bgSource.volume = val;
    }

    public void SetSoundByIndex(int index)
    {
        currentAudio = index;
        audiosources[index].volume = sfxVolume;
        audiosources[index].Play();
    }

    public void PlayBellsSound()
    {
        SetSoundByIndex(0);
    }

    public void PlayButtonSound()
    {
        // Integer Random.Range excludes its upper bound, so this picks slot 1 or 2.
        SetSoundByIndex(Random.Range(1, 3));
    }

    public void PlayButtonSound1()
    {
        SetSoundByIndex(1);
    }

    public void PlayButtonSound2()
    {
        SetSoundByIndex(2);
    }

    public void PlayFailSound()
    {
        SetSoundByIndex(3);
    }

    public void PlayClapSound()
    {
        SetSoundByIndex(4);
    }

    public float GetSfxVolume()
    {
        return sfxVolume;
    }

    public float GetMusicolume()
    {
        return musicVolume;
    }
}
