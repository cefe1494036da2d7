/*
 * Keeps a single persistent AudioManager that plays one-shot sound effects on one AudioSource and
 * looping background music on another. The first instance to wake claims the static slot and
 * survives scene loads. Any later copy destroys itself.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    #region Fields

    [SerializeField] AudioSource musicSource;
    [SerializeField] AudioSource sfxSource;

    [SerializeField] AudioClip buttonClip;
    [SerializeField] AudioClip levelButtonClip;

    [SerializeField] AudioClip gameOverClip;
    [SerializeField] AudioClip gameCompleteClip;

    [SerializeField] AudioClip menuBGClip;
    [SerializeField] AudioClip gamePlayBGClip;

    static AudioManager _instance;

    public static AudioManager SharedInstance
    {
        get
        {
            return _instance;
        }
    }

    #endregion

    private void Awake()
    {
        // Scenes that each contain an AudioManager keep only the first one, so SharedInstance
        // always refers to the surviving object.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // DestroyImmediate removes the duplicate within the same frame, before its other
            // callbacks can run.
            DestroyImmediate(gameObject);
        }
    }

    #region Public Methods

    public void PlayButtonClickedSound()
    {
        // PlayOneShot overlaps with any effect already playing on sfxSource instead of replacing
        // it.
        sfxSource.PlayOneShot(buttonClip);
    }

    public void PlayLevelButtonSound()
    {
        sfxSource.PlayOneShot(levelButtonClip);
    }

    public void PlayGameOverSound()
    {
        sfxSource.PlayOneShot(gameOverClip);
    }

    public void PlayGameCompleteSound()
    {
        sfxSource.PlayOneShot(gameCompleteClip);
    }

    public void PlayMenuBGSound(float volume = 0.0f)
    {
        // Zero is treated as "leave volume unchanged", so silence cannot be requested through this
        // parameter.
        if (volume != 0.0f)
        {
            musicSource.volume = volume;
        }
        // Assigning the clip and calling Play restarts the music from the beginning, even if the
        // menu track was already playing.
        musicSource.clip = menuBGClip;
        musicSource.loop = true;
        musicSource.Play();
    }

    public void PlayGamePlayBGSound(float volume = 0.0f)
    {
        if (volume != 0.0f)
        {
            musicSource.volume = volume;
        }

        musicSource.clip = gamePlayBGClip;
        musicSource.loop = true;
        musicSource.Play();
    }

    public void PauseBGMusic()
    {
        musicSource.Pause();
    }

    public void StopBGMusic()
    {
        musicSource.Stop();
    }
    #endregion
}
