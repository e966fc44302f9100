/*
 * MonoBehaviour that plays one-shot effects through its own AudioSource and music through the
 * AudioSource on a scene object named "Music". Awake reads the saved music preference, copies the
 * editor defaults into the live volumes and finds both sources. Start then applies the volumes.
 * PlayMusic records a baseline speed, and SpeedMusic raises the pitch relative to that baseline.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

    private string MUSIC_PREFS_KEY = "playMusic";

    // for editor settings
    public float defaultFxVolume;
    public float defaultMusicVolume;

    [SerializeField]
    private AudioClip gongSound;
    [SerializeField]
    private AudioClip[] fartSounds;
    [SerializeField]
    private AudioClip[] hitSounds;
    [SerializeField]
    private AudioClip splatSound;
    [SerializeField]
    private AudioClip punchSound;
    [SerializeField]
    private AudioClip throwSound;
    [SerializeField]
    private AudioClip eggCrashSound;
    
    /////////////////////////////////////////////////////

    private AudioSource mMusic;
    private AudioSource mFx;

    public float fxVolume;
    public float musicVolume;

    public bool shouldPlayMusic;

    private float min_speed;
    
    public AudioManager() {

    }

    void Awake () {

        // A missing key is saved as 1, so music is on by default.
        if ( !PlayerPrefs.HasKey(MUSIC_PREFS_KEY) ){

            // default is playing
            PlayerPrefs.SetInt(MUSIC_PREFS_KEY, 1);
        }
        

        shouldPlayMusic = PlayerPrefs.GetInt(MUSIC_PREFS_KEY) > 0;

        fxVolume = defaultFxVolume;
        musicVolume = defaultMusicVolume;

        mMusic = GameObject.Find("Music").GetComponent<AudioSource>();
        // `audio` is the AudioSource on this same GameObject.
        mFx = audio;

    }

    void Start () {

        mMusic.volume = musicVolume;
        mFx.volume = fxVolume;
    }

    // we need to pass sounds into this
    private void PlayRandomSound( AudioClip[] array, float vol = 1f ) {


        // The integer Random.Range excludes its maximum, so the index stays between 0 and Length -
        // 1.
        mFx.PlayOneShot(array[Random.Range(0, array.Length)], vol);
    }

    public void PlayFart() {

        PlayRandomSound(fartSounds, 1f);
    }

    public void PlaySplat() {

        mFx.PlayOneShot(splatSound);
    }

    // hit- school bell sound
    public void PlayHit( float relativeIntensity = 1f ) {

        PlayRandomSound(hitSounds, relativeIntensity);
    }
    public void PlayThrow () {

        mFx.PlayOneShot(throwSound);
    }
    public void PlayPunch () {

        mFx.PlayOneShot(punchSound);
    }

    public void PlayEggCrash() {

        mFx.PlayOneShot( eggCrashSound );
    }

    /// <summary>
    /// A positive sp becomes the new pitch baseline; 0 keeps the previous one. Pitch always
    /// restarts at 1.
    /// </summary>
    public void PlayMusic ( float sp = 0f ) {

        if(sp > 0)
                min_speed = sp;
        if (shouldPlayMusic) {
            
            mMusic.Play();
            mMusic.pitch = 1f;
        }
        

    }

    public void SpeedMusic(float f) {

        // For example, with min_speed 4 and f 6 the pitch is 1 + 0.25 × 2 = 1.5.
        mMusic.pitch = 1f + (0.25f * (f-min_speed));

    }

    public void PlayGong () {

        mFx.PlayOneShot( gongSound );
    }

    public void PauseMusic() {

        if (shouldPlayMusic) {
            
            mMusic.Pause();
        }
        

    }






}
