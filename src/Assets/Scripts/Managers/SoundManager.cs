/*
 * Keeps one persistent SoundManager reachable through instance. Background music and most effects
 * play on the music source, and coin pickups play on soundOne. The music and sound toggles flip
 * their flags, swap the on/off icons and enable or disable the matching source. Each Play method
 * checks the flag of the source it uses, except the two music starters, which set enabled from
 * musicToggle directly.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    bool musicToggle;
    bool soundToggle;

    public AudioSource music;
    public AudioSource soundOne;

    public GameObject musicOn;
    public GameObject musicOff;

    public GameObject soundOn;
    public GameObject soundOff;

    public AudioClip mainMenuMusic;
    public AudioClip gameplayMusic;
    public AudioClip levelEndMusic;
    public AudioClip buttonSound;
    public AudioClip slideSound;
    public AudioClip jumpSound;
    public AudioClip deathSound;
    public AudioClip sound;
    public AudioClip coinSound;
    public AudioClip magnetSound;
    public AudioClip fireEmojiSound;
    public AudioClip frostEmojiSound;
    public AudioClip shieldSound;

    void Awake()
    {
        //if not, set instance to this
        if (instance == null)
        {
            instance = this;
        }
        //If instance already exists and it's not this:
        else if (instance != this)
        {
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of something.
            Destroy(gameObject);
        }
        //Sets this to not be destroyed when reloading scene
        DontDestroyOnLoad(gameObject);

        // Both toggles start on every time Awake runs, whatever state the icon objects are in
        // within the scene.
        musicToggle = true;
        soundToggle = true;

        music.enabled = true;
        soundOne.enabled = true;
    }

    public void SoundToggle()
    {
        // The off icon takes the old flag and the on icon takes the new one: turning sound off
        // shows soundOff and hides soundOn, and turning it back on does the reverse.
        if (soundToggle)
        {
            soundOff.SetActive(soundToggle);
            soundToggle = false;
            soundOn.SetActive(soundToggle);
        }
        else
        {
            soundOff.SetActive(soundToggle);
            soundToggle = true;
            soundOn.SetActive(soundToggle);
        }
        soundOne.enabled = soundToggle;
    }

    public void MusicToggle()
    {
        if (musicToggle)
        {
            musicOff.SetActive(musicToggle);
            musicToggle = false;
            musicOn.SetActive(musicToggle);
        }
        else
        {
            musicOff.SetActive(musicToggle);
            musicToggle = true;
            musicOn.SetActive(musicToggle);
            // Switching music back on always restarts the gameplay track, whatever clip was
            // playing before.
            music.clip = gameplayMusic;
        }
        music.enabled = musicToggle;
        if (musicToggle)
        {
            music.Play();
        }
    }

    public void PlayButtonSound()
    {
    }

    public void PlayCoinSound()
    {
        if (soundToggle)
            soundOne.PlayOneShot(coinSound);
    }

    public void PlayMagnetSound()
    {
    }

    public void PlayShieldSound()
    {
    }

    public void PlayDevilSound()
    {
    }

    /// <summary>
    /// Replaces the music clip with a one-time fire clip, so background music stays stopped until a
    /// music starter or the toggle plays it again.
    /// </summary>
    public void PlayFireSound()
    {
        if (musicToggle)
        {
            music.clip = fireEmojiSound;
            music.loop = false;
            music.Play();
        }
    }

    public void PlaySlideSound()
    {
        if (musicToggle)
        {
            // PlayOneShot layers the clip over the current music without replacing it; musicToggle
            // gates it because it uses the music source.
            music.PlayOneShot(slideSound);
        }
    }

    public void PlayJumpSound()
    {
        if (musicToggle)
        {
            music.PlayOneShot(jumpSound);
        }
     }

    public void PlayFallingSound()
    {
        if (musicToggle)
        {
            music.clip = deathSound;
            music.loop = false;
            music.Play();
        }
    }

    public void PlayGameplayMusic()
    {
        music.clip = gameplayMusic;
        music.loop = true;
        // With music off, the source is left disabled, so nothing is heard, but the clip and loop
        // settings are still updated.
        music.enabled = musicToggle;
        music.Play();
    }

    public void PlayMainMenuMusic()
    {
        music.clip = mainMenuMusic;
        music.loop = false;
        music.enabled = musicToggle;
        music.Play();
    }
}
