/*
 * Plays every sound in the game from one object that persists across scenes. The first instance
 * keeps itself and loads all clips; any later copy destroys itself. loadClips gives each sound
 * group its own AudioSource on this GameObject. Each play method maps an enum value to a clip and
 * restarts its group's source, so a new sound cuts off the previous one in the same group, while
 * sounds in different groups overlap. Base volumes come from PlayerPrefs, and the volume setters
 * write them back there.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    /// <summary>
    /// Each enum below belongs to one play method and so to one AudioSource; choose the enum by
    /// which sounds may interrupt each other.
    /// </summary>
    public enum CLICKS
    {
        FLASH_LIGHT_ON,
        FLASH_LIGHT_OFF,
        CLICK,
        CLOCK_TICK,
        ITEM_PICKUP,
        SCANNER_START,
        FLASH_TINKLE
    }

    public enum PW_SFX
    {
        HINT,
        SCANNER_DETECT,
        TIME,
        PINBALL,
        XRAY,
        FLASHLIGHT
    }

    public enum SFX_LOOPS
    {
        HINT_LOOP,
        FLASH_LIGHT_LOOP,
        POWER_UP_SCANNER_LOOP,
        SCORE
    }

    public enum SFX
    {
        ITEM_SWOOSH,
        POP,
        WELL_DONE,
        WRONG,
        BELL_DING
    }

    public enum SFX2
    {
        AVATAR_SWOOSH
    }

    public enum REWARD
    {
        COIN,
        TIME
    }

    public enum REWARD_LOOPS
    {
        APPLAUSE,
    }

    public enum PANELS
    {
        LEVEL_COMPLETE_INTRO,
        LEVEL_COMPLETE_STAR,
        LEVEL_COMPLETE_END,

        TIME_OUT_START,
        TIME_OUT_END,

        NO_MORE,

        POPUP_APPEAR,
        POPUP_DISAPEAR
    }

    public enum MUSIC
    {
        LEVEL_COMPLETE,
        MENU1,
        MENU2,
        TRACK1,
        TRACK2,
        TRACK3,
        TRACK4,
        TRACK5,
        TRACK6,
        TRACK7
    }

    /// <summary>
    /// Base volumes in the 0 to 1 range; loadClips fills them from PlayerPrefs, and the play
    /// methods that take a reduction subtract it from these values.
    /// </summary>
    [System.NonSerialized]
    public float musicVolume = 1;
    [System.NonSerialized]
    public float sfxVolume = 1;

    // Singleton instance

    public static AudioManager Instance { get; private set; }

    /// <summary>
    /// The first AudioManager becomes Instance and survives scene loads; any later copy, for
    /// example one placed in another scene, is destroyed before it loads anything.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            loadClips();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void loadClips()
    {
        // With no saved keys, music starts at 0.3 and sound effects at 0.8.
        musicVolume = PlayerPrefs.HasKey(Consts.MUSIC_VOLUME) ? PlayerPrefs.GetFloat(Consts.MUSIC_VOLUME) : 0.3f;
        sfxVolume = PlayerPrefs.HasKey(Consts.SFX_VOLUME) ? PlayerPrefs.GetFloat(Consts.SFX_VOLUME) : 0.8f;

        // clicks
        clicksAudioSource = gameObject.AddComponent<AudioSource>();
        // Every source is a component on this same GameObject, so all of them persist with it;
        // each effects source starts at sfxVolume.
        clicksAudioSource.volume = sfxVolume;
        // Resources.Load paths are relative to a Resources folder and leave out the file
        // extension.
        itemPickUp = Resources.Load<AudioClip>("audio/sfx/itemPickup");
        scannerStart = Resources.Load<AudioClip>("audio/sfx/scanner/magicspells");
        flashLightOn = Resources.Load<AudioClip>("audio/sfx/flashlight/switchOn");
        flashLightOff = Resources.Load<AudioClip>("audio/sfx/flashlight/switchOff");
        clickSFX = Resources.Load<AudioClip>("audio/sfx/click");
        clockTickSFX = Resources.Load<AudioClip>("audio/sfx/clockTick");
        flashTinkle = Resources.Load<AudioClip>("audio/sfx/flashTinkle");

        // powers
        powerAudioSource = gameObject.AddComponent<AudioSource>();
        powerAudioSource.volume = sfxVolume;
        timePowerUp = Resources.Load<AudioClip>("audio/sfx/timePowerUp");
        pinballPowerUp = Resources.Load<AudioClip>("audio/sfx/pinballEfx");
        scannerDetect = Resources.Load<AudioClip>("audio/sfx/scanner/twinkle-shimmer");
        xRayPowerup = Resources.Load<AudioClip>("audio/sfx/xRay/xRay");
        hintStart = Resources.Load<AudioClip>("audio/sfx/hintStart");

        // side sfx
        sfx2AudioSource = gameObject.AddComponent<AudioSource>();
        sfx2AudioSource.volume = sfxVolume;

        avatarSwoosh = Resources.Load<AudioClip>("audio/sfx/swooshAvatar");

        // sfx
        sfxAudioSource = gameObject.AddComponent<AudioSource>();
        sfxAudioSource.volume = sfxVolume;

        itemSwoosh = Resources.Load<AudioClip>("audio/sfx/clickItemSwoosh");
        pop = Resources.Load<AudioClip>("audio/sfx/popin_7");
        wrong = Resources.Load<AudioClip>("audio/sfx/wrong3");

        //rewards 
        rewardAudioSource = gameObject.AddComponent<AudioSource>();
        rewardAudioSource.volume = sfxVolume;

        coin = Resources.Load<AudioClip>("audio/sfx/coinReward");
        wellDone = Resources.Load<AudioClip>("audio/sfx/wellDone");

        time = Resources.Load<AudioClip>("audio/sfx/timePenaltyCing2");
        bellDing = Resources.Load<AudioClip>("audio/sfx/coin4");

        rewardLoopAudioSource = gameObject.AddComponent<AudioSource>();
        rewardLoopAudioSource.volume = sfxVolume;
        // Looping keeps the applause going until stopRewardLoop is called or another clip replaces
        // it.
        rewardLoopAudioSource.loop = true;

        applauseLoop = Resources.Load<AudioClip>("audio/sfx/applauseLoop");

        // panels
        panelAudioSource = gameObject.AddComponent<AudioSource>();
        panelAudioSource.volume = sfxVolume;

        levelCompleteIntro = Resources.Load<AudioClip>("audio/sfx/levelCompleteIntro");
        levelCompleteStar = Resources.Load<AudioClip>("audio/sfx/levelCompleteStar");
        sparklingWoosh = Resources.Load<AudioClip>("audio/sfx/sparklingWoosh");

        timeOutStart = Resources.Load<AudioClip>("audio/sfx/panels/GameOverSound4");
        timeOutEnd = Resources.Load<AudioClip>("audio/sfx/panels/timeOutEnd");

        noMore = Resources.Load<AudioClip>("audio/sfx/panels/question2");

        popUpAppear = Resources.Load<AudioClip>("audio/sfx/panels/popUpAppear1");
        popUpDisapear = Resources.Load<AudioClip>("audio/sfx/panels/popUpDisapear1");

        // loops
        sfxLoopAudioSource = gameObject.AddComponent<AudioSource>();
        sfxLoopAudioSource.volume = sfxVolume;
        // One shared looping source means that starting a new loop replaces the one already
        // playing.
        sfxLoopAudioSource.loop = true;

        flashLightLoop = Resources.Load<AudioClip>("audio/sfx/flashlight/night_loop_short");
        hintLoop = Resources.Load<AudioClip>("audio/sfx/hintLoop");
        scannerLoop = Resources.Load<AudioClip>("audio/sfx/scanner/scanner-drone_looped3");
        scoreLoop = Resources.Load<AudioClip>("audio/sfx/scoreCountSFX");

        // music
        musicAudioSource = gameObject.AddComponent<AudioSource>();
        // Only this source uses musicVolume; all the others use sfxVolume.
        musicAudioSource.volume = musicVolume;

        // music tracks
        musicAudioSource.loop = true;
        // The music source loops, so a track repeats until stopMusic is called or playMusic swaps
        // it.
        levelCompleteMusic = Resources.Load<AudioClip>("audio/music/levelCompleteMusicLoop");
        menuLoop1 = Resources.Load<AudioClip>("audio/music/celte_cue_looped");
        menuLoop2 = Resources.Load<AudioClip>("audio/music/keep_the_groove_looped");
        gameTrack1 = Resources.Load<AudioClip>("audio/music/come_home_looped");
        gameTrack2 = Resources.Load<AudioClip>("audio/music/ethereal-bells_long_looped");
        gameTrack3 = Resources.Load<AudioClip>("audio/music/Strung_Together_looped");
        gameTrack4 = Resources.Load<AudioClip>("audio/music/Wayward_Balloon_looped");
        gameTrack5 = Resources.Load<AudioClip>("audio/music/aNewDawn_looped");
        gameTrack6 = Resources.Load<AudioClip>("audio/music/walkinthpark_looped");
        gameTrack7 = Resources.Load<AudioClip>("audio/music/welcomeHome_looped");
    }

    /// <summary>
    /// Clips are filled once by loadClips and only read afterwards by the play methods.
    /// </summary>
    private AudioClip itemPickUp;
    private AudioClip powerUpLoop;
    private AudioClip bgMusic;
    private AudioClip pop;
    private AudioClip hintStart;
    private AudioClip hintLoop;
    private AudioClip itemSwoosh;
    private AudioClip coin;
    private AudioClip wellDone;
    private AudioClip wrong;
    private AudioClip time;
    private AudioClip clickSFX;
    private AudioClip clockTickSFX;
    private AudioClip scoreLoop;
    private AudioClip bellDing;
    private AudioClip flashTinkle;
    private AudioClip avatarSwoosh;
    private AudioClip applauseLoop;
    private AudioClip levelCompleteIntro;
    private AudioClip levelCompleteStar;
    private AudioClip noMore;
    private AudioClip popUpAppear;
    private AudioClip popUpDisapear;

    private AudioClip menuLoop1;
    private AudioClip menuLoop2;
    private AudioClip gameTrack1;
    private AudioClip gameTrack2;
    private AudioClip gameTrack3;
    private AudioClip gameTrack4;
    private AudioClip gameTrack5;
    private AudioClip gameTrack6;
    private AudioClip gameTrack7;

    private AudioClip timePowerUp;
    private AudioClip pinballPowerUp;
    private AudioClip scannerLoop;
    private AudioClip scannerStart;
    private AudioClip scannerDetect;

    private AudioClip flashLightLoop;
    private AudioClip flashLightOn;
    private AudioClip flashLightOff;

    private AudioClip xRayPowerup;

    /// <summary>
    /// Nine sources, one per sound group, created in loadClips.
    /// </summary>
    private AudioSource sfxAudioSource;
    private AudioSource sfx2AudioSource;
    private AudioSource clicksAudioSource;
    private AudioSource sfxLoopAudioSource;
    private AudioSource rewardAudioSource;
    private AudioSource rewardLoopAudioSource;
    private AudioSource powerAudioSource;
    private AudioSource musicAudioSource;
    private AudioSource panelAudioSource;
    private AudioClip sparklingWoosh;
    private AudioClip levelCompleteMusic;
    private AudioClip timeOutStart;
    private AudioClip timeOutEnd;

    ////////////////////////////////
    // volume controll
    public void setSFXPan(float pan)
    {
        // The pan is set only while a sound is playing. Nothing resets it, so it also applies to
        // later sounds on this source; -1 is full left and 1 is full right.
        if (sfxAudioSource.isPlaying) sfxAudioSource.panStereo = pan;
    }

    /// <summary>
    /// Stops the current track, picks the clip for track, and plays it at musicVolume minus
    /// volDecrease, for example 0.3 - 0.1 = 0.2. The reduction is not stored, so the next call
    /// without it restores the base volume.
    /// </summary>
    public void playMusic(MUSIC track, float volDecrease = 0)
    {
        AudioClip t = null;
        stopMusic();

        switch (track)
        {
            case MUSIC.LEVEL_COMPLETE:
                t = levelCompleteMusic;
                break;
            case MUSIC.MENU1:
                t = menuLoop1;
                break;
            case MUSIC.MENU2:
                t = menuLoop2;
                break;
            case MUSIC.TRACK1:
                t = gameTrack1;
                break;
            case MUSIC.TRACK2:
                t = gameTrack2;
                break;
            case MUSIC.TRACK3:
                t = gameTrack3;
                break;
            case MUSIC.TRACK4:
                t = gameTrack4;
                break;
            case MUSIC.TRACK5:
                t = gameTrack5;
                break;
            case MUSIC.TRACK6:
                t = gameTrack6;
                break;
            case MUSIC.TRACK7:
                t = gameTrack7;
                break;
            default:
                break;
        }

        musicAudioSource.volume = musicVolume - volDecrease;
        musicAudioSource.clip = t;
        musicAudioSource.Play();
    }

    public void stopMusic()
    {
        musicAudioSource.Stop();

    }

    /// <summary>
    /// Short interface sounds share one source, so a click cuts off a flashlight switch or item
    /// pickup still sounding.
    /// </summary>
    public void playClick(CLICKS sfxName)
    {
        AudioClip _a = null;

        switch (sfxName)
        {
            case CLICKS.FLASH_LIGHT_ON:
                _a = flashLightOn;
                break;
            case CLICKS.FLASH_LIGHT_OFF:
                _a = flashLightOff;
                break;
            case CLICKS.ITEM_PICKUP:
                _a = itemPickUp;
                break;
            case CLICKS.SCANNER_START:
                _a = scannerStart;
                break;
            case CLICKS.CLICK:
                _a = clickSFX;
                break;
            case CLICKS.CLOCK_TICK:
                _a = clockTickSFX;
                break;
            case CLICKS.FLASH_TINKLE:
                _a = flashTinkle;
                break;

            default:
                break;
        }

        clicksAudioSource.clip = _a;
        clicksAudioSource.Play();
    }

    public void stopSFXLoop()
    {

        // The source is checked as a Unity object first, then stopped only if something is
        // playing.
        if (sfxLoopAudioSource)
        {
            if (sfxLoopAudioSource.isPlaying)
            {
                sfxLoopAudioSource.Stop();
            }
        }

    }

    /// <summary>
    /// The volume is recomputed on every call, so a reduction from an earlier call does not stick;
    /// for example 0.8 - 0.3 gives 0.5 for this play only.
    /// </summary>
    public void playRewardLoop(REWARD_LOOPS sfxName, float volReduction = 0)
    {
        AudioClip _a = null;

        rewardLoopAudioSource.volume = sfxVolume - volReduction;

        switch (sfxName)
        {
            case REWARD_LOOPS.APPLAUSE:
                _a = applauseLoop;
                break;

            default:
                break;
        }

        rewardLoopAudioSource.clip = _a;
        rewardLoopAudioSource.Play();
    }

    public void stopRewardLoop()
    {
        // Stops the applause loop if it is running; it has no effect otherwise.
        if (rewardLoopAudioSource)
        {
            if (rewardLoopAudioSource.isPlaying)
            {
                rewardLoopAudioSource.Stop();
            }
        }
    }

    /// <summary>
    /// Gameplay feedback sounds share the main sfx source, which is also the only source that
    /// setSFXPan affects.
    /// </summary>
    public void playSFX(SFX sfxName)
    {
        AudioClip _a = null;

        switch (sfxName)
        {
            case SFX.ITEM_SWOOSH:
                _a = itemSwoosh;
                break;
            case SFX.POP:
                _a = pop;
                break;
            case SFX.WELL_DONE:
                _a = wellDone;
                break;
            case SFX.WRONG:
                _a = wrong;
                break;

            case SFX.BELL_DING:
                _a = bellDing;
                break;
            default:
                break;
        }

        sfxAudioSource.clip = _a;
        sfxAudioSource.Play();
    }

    /// <summary>
    /// Uses its own source so that the avatar swoosh can overlap the main effects. Like
    /// playRewardLoop, it reapplies sfxVolume minus decVol on every call.
    /// </summary>
    public void playSFX2(SFX2 sfxName, float decVol = 0)
    {
        AudioClip _a = null;

        sfx2AudioSource.volume = sfxVolume - decVol;

        switch (sfxName)
        {
            case SFX2.AVATAR_SWOOSH:
                _a = avatarSwoosh;
                break;

            default:
                break;
        }

        sfx2AudioSource.clip = _a;
        sfx2AudioSource.Play();
    }

    /// <summary>
    /// Power-up sounds play on their own source, separate from the looping scanner drone started
    /// through playSFXLoop.
    /// </summary>
    public void playPowerSFX(PW_SFX sfxName)
    {
        AudioClip _a = null;

        switch (sfxName)
        {
            case PW_SFX.HINT:
                _a = hintStart;
                break;
            case PW_SFX.TIME:
                _a = timePowerUp;
                break;
            case PW_SFX.PINBALL:
                _a = pinballPowerUp;
                break;
            case PW_SFX.SCANNER_DETECT:
                _a = scannerDetect;
                break;
            case PW_SFX.XRAY:
                _a = xRayPowerup;
                break;

            default:
                break;
        }

        powerAudioSource.clip = _a;
        powerAudioSource.Play();
    }

    /// <summary>
    /// Coin and time reward sounds interrupt each other but not the applause loop, which has a
    /// separate source.
    /// </summary>
    public void playReward(REWARD sfxName)
    {
        AudioClip _a = null;

        switch (sfxName)
        {
            case REWARD.COIN:
                _a = coin;
                break;
            case REWARD.TIME:
                _a = time;
                break;
            default:
                break;
        }

        rewardAudioSource.clip = _a;
        rewardAudioSource.Play();
    }

    /// <summary>
    /// Panel transition sounds; LEVEL_COMPLETE_END plays the sparkling woosh clip.
    /// </summary>
    public void playPanelSFX(PANELS sfxName)
    {
        AudioClip _a = null;

        switch (sfxName)
        {
            case PANELS.POPUP_APPEAR:
                _a = popUpAppear;
                break;
            case PANELS.POPUP_DISAPEAR:
                _a = popUpDisapear;
                break;
            case PANELS.NO_MORE:
                _a = noMore;
                break;
            case PANELS.TIME_OUT_START:
                _a = timeOutStart;
                break;
            case PANELS.TIME_OUT_END:
                _a = timeOutEnd;
                break;
            case PANELS.LEVEL_COMPLETE_INTRO:
                _a = levelCompleteIntro;
                break;
            case PANELS.LEVEL_COMPLETE_STAR:
                _a = levelCompleteStar;
                break;
            case PANELS.LEVEL_COMPLETE_END:
                _a = sparklingWoosh;
                break;
            default:
                break;
        }

        panelAudioSource.clip = _a;
        panelAudioSource.Play();
    }

    /// <summary>
    /// Only one effect loop can run at a time; it keeps playing until stopSFXLoop is called or this
    /// method is called with another value.
    /// </summary>
    public void playSFXLoop(SFX_LOOPS sfxName)
    {
        AudioClip _a = null;

        switch (sfxName)
        {
            case SFX_LOOPS.HINT_LOOP:
                _a = hintLoop;
                break;
            case SFX_LOOPS.FLASH_LIGHT_LOOP:
                _a = flashLightLoop;
                break;
            case SFX_LOOPS.POWER_UP_SCANNER_LOOP:
                _a = scannerLoop;
                break;
            case SFX_LOOPS.SCORE:
                _a = scoreLoop;
                break;
        }

        sfxLoopAudioSource.clip = _a;
        sfxLoopAudioSource.Play();
    }

    /// <summary>
    /// Shorthand for the plain button click on the clicks source.
    /// </summary>
    public void playClick()
    {
        playClick(CLICKS.CLICK);
    }

    public void playVolumePreview()
    {
        // POP plays on the main sfx source, which setSFXVolume updates, so the preview is heard at
        // the level just chosen.
        playSFX(SFX.POP);
    }

    /////////////////////////////////
    public void setSFXVolume(float value)
    {
        // Updates six sources at once. sfx2 and the reward loop source pick up the new sfxVolume
        // the next time playSFX2 or playRewardLoop runs.
        sfxAudioSource.volume = value;
        clicksAudioSource.volume = value;
        sfxLoopAudioSource.volume = value;
        rewardAudioSource.volume = value;
        powerAudioSource.volume = value;
        panelAudioSource.volume = value;

        sfxVolume = value;
        // Saved so that loadClips starts from this value on the next launch.
        PlayerPrefs.SetFloat(Consts.SFX_VOLUME, value);
    }

    public void setMusicVolume(float value)
    {
        // Applies at once to the playing track, and the value is persisted under the music key.
        musicAudioSource.volume = value;

        musicVolume = value;
        PlayerPrefs.SetFloat(Consts.MUSIC_VOLUME, value);
    }

}
