/*
 * Plays the game's music and sound effects through two audio sources on one shared instance. Awake
 * restores both volumes from local save data and marks a channel inactive when its saved volume is
 * exactly zero. The toggles switch a channel between full and zero volume and save the result, so
 * mute state survives restarts. While enabled, it listens for scene loads to choose between
 * matchmaking and menu music.
 */
using com.zaltelio.standards;
using Game.Backend.DataModels;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Other scripts reach it through SoundManager.Instance, as SoundPlay does.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    #region Variables
    /// <summary>
    /// The music source.
    /// </summary>
    [SerializeField] private AudioSource musicSource;
    /// <summary>
    /// The sfx source.
    /// </summary>
    [SerializeField] private AudioSource sfxSource;
    /// <summary>
    /// The menu music clip.
    /// </summary>
    [SerializeField] private AudioClip musicMenu;
    /// <summary>
    /// The battle music clip.
    /// </summary>
    [SerializeField] private AudioClip musicBattle;
    /// <summary>
    /// The victory music clip.
    /// </summary>
    [SerializeField] private AudioClip soundVictory;
    /// <summary>
    /// The defeat music clip.
    /// </summary>
    [SerializeField] private AudioClip soundDefeat;
    /// <summary>
    /// The matchmaking music clip.
    /// </summary>
    [SerializeField] private AudioClip matchmakingMusic;
    /// <summary>
    /// The coin sound clip.
    /// </summary>
    [SerializeField] private AudioClip coinSound;
    /// <summary>
    /// The music is active.
    /// </summary>
    private bool isMusicActive = true;
    /// <summary>
    /// The sfx is active.
    /// </summary>
    private bool isSFXActive = true;

    /// <summary> Is the music active </summary>
    public bool IsMusicActive => isMusicActive;

    /// <summary> Is the sfx active </summary>
    public bool IsSFXActive => isSFXActive;
    #endregion

    #region Monobehaviour
    /// <summary>
    /// Paired with OnDisable, so a disabled or destroyed manager stops receiving scene events.
    /// </summary>
    void OnEnable()
    {
        // Subscribe to the OnSceneLoaded event
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        // Unsubscribe from the OnSceneLoaded event
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Only a volume of exactly zero counts as muted. A saved 0.2 keeps the channel active at that
    /// level.
    /// </summary>
    void Awake()
    {
        musicSource.volume = LocalSaveData.LocalData.MusicVolume;
        sfxSource.volume = LocalSaveData.LocalData.SfxVolume;

        if (musicSource.volume == 0)
        {
            isMusicActive = false;
        }

        if (sfxSource.volume == 0)
        {
            isSFXActive = false;
        }
    }

    /// <summary>
    /// Callback when a scene is loaded
    /// </summary>
    /// <param name="scene">The loaded scene.</param>
    /// <param name="mode">The load scene mode.</param>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Both gameplay scenes switch to matchmaking music unless the tutorial is active, in which
        // case the current music keeps playing. Loop is left as the last Play method set it.
        if (scene.name.Equals("Gameplay") || scene.name.Equals("GameplayTutorial"))
        {
            if (!LocalSaveData.TutorialData.IsTutorialActive)
            {
                musicSource.clip = matchmakingMusic;
                musicSource.Play();
            }
        } else
        {
            // Other scenes restart the menu music only if another clip is set or nothing is
            // playing, so moving between menu scenes does not restart it.
            if ((musicSource.clip != musicMenu) || !musicSource.isPlaying)
            {
                PlayMenuMusic();
            }
        }
    }
    #endregion

    #region Music
    /// <summary>
    /// Plays the menu music.
    /// </summary>
    public void PlayMenuMusic()
    {
        musicSource.loop = true;
        musicSource.clip = musicMenu;
        musicSource.Play();
    }

    /// <summary>
    /// Plays the battle music.
    /// </summary>
    public void PlayMusic()
    {
        musicSource.loop = true;
        musicSource.clip = musicBattle;
        musicSource.Play();
    }

    /// <summary>
    /// Plays the victory music.
    /// </summary>
    public void PlayVictoryMusic()
    {
        // Loop is turned off so the clip plays once.
        musicSource.clip = soundVictory;
        musicSource.loop = false;
        musicSource.Play();
    }

    /// <summary>
    /// Plays the defeat music.
    /// </summary>
    public void PlayDefeatMusic()
    {
        // Loop is turned off so the clip plays once.
        musicSource.clip = soundDefeat;
        musicSource.loop = false;
        musicSource.Play();
    }
    #endregion

    #region SFX
    /// <summary>
    /// Plays a sound
    /// </summary>
    /// <param name="clip">The clip to be played.</param>
    /// <param name="volume">Controls how loud the sound will be played.</param>
    public void PlaySound(AudioClip clip, float volume = 1.0f)
    {
        // PlayOneShot lets sounds overlap on one source. The volume scales sfxSource.volume, so a
        // muted channel stays silent.
        sfxSource.PlayOneShot(clip, volume);
    }

    /// <summary>
    /// Plays the coin sound.
    /// </summary>
    public void PlayCoinSound(float volume = 1.0f)
    {
        sfxSource.PlayOneShot(coinSound, volume);
    }
    #endregion

    #region Mute
    /// <summary>
    /// Toggles the music.
    /// </summary>
    public void ToggleMusic()
    {
        // Unmuting always sets full volume, not the earlier level, so a saved 0.6 becomes 1.0
        // after two toggles.
        isMusicActive =! isMusicActive;

        if (isMusicActive == true)
        {
            musicSource.volume = 1.0f;  
        } else
        {
            musicSource.volume = 0.0f;  
        }

        // Saved so that Awake restores it on the next start.
        LocalSaveData.LocalData.MusicVolume = musicSource.volume;
    }

    /// <summary>
    /// Toggles the sfx.
    /// </summary>
    public void ToggleSFX()
    {
        // Same rule as ToggleMusic, applied to the effects source.
        isSFXActive =! isSFXActive;

        if (isSFXActive == true)
        {
            sfxSource.volume = 1.0f;
        } else
        {
            sfxSource.volume = 0.0f;
        }

        LocalSaveData.LocalData.SfxVolume = sfxSource.volume;
    }
    #endregion
}
