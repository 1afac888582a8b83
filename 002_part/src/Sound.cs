/*
 * Keeps one lasting audio manager: the first Sound to wake registers itself as the shared static
 * instance, adds three AudioSources (unit, music and effects), survives scene loads and reads the
 * saved on/off setting, while later copies destroy themselves. Every static method works through
 * that instance. PlayMusic swaps looping tracks, PlaySound plays a randomly chosen clip for a
 * sound type as a one-shot, and the pitch methods retune the sources. The on/off state lives in a
 * static flag and is saved under the "soundon" preference, so static calls made before any Sound
 * has run Setup find no instance.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
    public AudioClip effectHit1;
    public AudioClip effectHit2;
    public AudioClip effectHit3;
    public AudioClip effectShoot1;
    public AudioClip effectShoot2;
    public AudioClip effectLaser1;
    public AudioClip effectLaser2;
    public AudioClip effectExplode1;
    public AudioClip effectExplode2;
    public AudioClip effectExplode3;
    public AudioClip effectMissile1;
    public AudioClip effectMissile2;
    public AudioClip effectBeep1;
    public AudioClip effectBeep2;
    public AudioClip effectBeep3;
    public AudioClip effectBeep4;
    public AudioClip effectSexy1;
    public AudioClip effectNo1;
    public AudioClip effectEnd1;
    public AudioClip effectEnd2;
    public AudioClip effectCharge1;

    public AudioClip musicMenu;
    public AudioClip musicStage;

    private AudioSource unitSounds;
    private AudioSource music;
    private AudioSource effectsSounds;

    /// <summary>
    /// Shared instance used by all static methods, assigned in Setup; it stays null until the first
    /// Sound wakes.
    /// </summary>
    private static Sound sound;

    private bool isSetup = false;

    /// <summary>
    /// Last music type requested. It is updated even while sound is off and lets PlayMusic skip
    /// restarting a track that is already playing.
    /// </summary>
    private static MusicType levelMusicType = MusicType.None;

    /// <summary>
    /// Starts true and becomes false at setup only if the saved preference is 1.
    /// </summary>
    static private bool soundOn = true;

    static public bool IsOn()
    {
        return soundOn;
    }

    static public void SoundOn()
    {
        // 2 marks on and 1 marks off. A missing key reads as 0, which Setup also treats as on.
        PlayerPrefs.SetInt("soundon", 2);
        soundOn = true;
        // Replays whatever type was last requested, which is still recorded while sound is off; the
        // record is cleared first so PlayMusic does not take that type as already playing.
        MusicType type = levelMusicType;
        levelMusicType = MusicType.None;
        Sound.PlayMusic(type);
    }

    static public void SoundOff()
    {
        PlayerPrefs.SetInt("soundon", 1);
        soundOn = false;
        // Only the music source is stopped. Effects already playing finish, and PlaySound starts
        // no new ones while the flag is false.
        StopAllMusic();
    }

    public void Setup()
    {
        if (!isSetup)
        {
            sound = this;

            //Make sure there is an AudioSource component
            if (GetComponent(typeof(AudioSource)) == null)
            {
                unitSounds = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
                // A rolloff of 0 keeps each source's volume from falling off with distance to the
                // listener.
                unitSounds.rolloffFactor = 0;
                music = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
                music.rolloffFactor = 0;
                effectsSounds = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
                effectsSounds.rolloffFactor = 0;
                gameObject.name = "Sound (Indestructible)";
                DontDestroyOnLoad(gameObject);

                int soundOnInt = PlayerPrefs.GetInt("soundon");
                if (soundOnInt == 1)
                {
                    soundOn = false;
                }
            }

            isSetup = true;
        }
    }

    void Awake()
    {
        // If sound object does not exist, call setup. else destroy duplicates.
        if ((FindObjectsOfType(typeof(Sound)).Length <= 1) && sound == null)
        {
            Setup();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    static public void StopAllMusic()
    {
        // Setup must have run first, since this reaches through the static instance.
        sound.music.Stop();
    }

    static public void PlayMusic(MusicType type)
    {
        Debug.Log("music type " + levelMusicType);

        if (soundOn)
        {
            // The track restarts only when the type changes, so a Stage request while Stage is
            // playing keeps it running. A None request matches neither branch, so the current
            // track continues while the record is cleared.
            if (type == MusicType.Menu && levelMusicType != MusicType.Menu)
            {
                sound.music.Stop();
                // The menu track plays at 0.75 volume and the stage track at 0.4.
                sound.music.volume = 0.75f;
                sound.music.loop = true;
                sound.music.clip = sound.musicMenu;
                sound.music.Play();
            }
            else if (type == MusicType.Stage && levelMusicType != MusicType.Stage)
            {
                sound.music.Stop();
                sound.music.volume = 0.4f;
                sound.music.loop = true;
                sound.music.clip = sound.musicStage;
                sound.music.Play();
            }
        }
        // The type is recorded even while sound is off, so SoundOn can start it later.
        levelMusicType = type;
    }

    static public void AdjustPitch()
    {
        // Pitch follows the square root of the time scale. For example, timeScale 0.25 gives pitch
        // 0.5, and 1 leaves it at 1.
        float pitch = Mathf.Sqrt(Time.timeScale);
        sound.music.pitch = pitch;
        sound.effectsSounds.pitch = pitch;
        sound.unitSounds.pitch = pitch;
    }

    static public void RandomPitch()
    {
        // Random.value lies in 0 to 1, so pitch falls between 0.6 and 1.4. The music source is
        // left as it is, and the value holds until AdjustPitch or another RandomPitch call.
        float pitch = 0.6f + (Random.value * 0.8f);
        sound.effectsSounds.pitch = pitch;
        sound.unitSounds.pitch = pitch;
    }

    static public void PlaySound(SoundType type, float v = 1)
    {
        // v scales the one-shot volume, so zero or a negative value plays nothing.
        if (v > 0 && soundOn)
        {
            int random;

            // Shoot, End, Laser and Missile play on the unit source, while the rest play on the
            // effects source. A type with no case here makes no sound.
            switch (type)
            {
                case SoundType.Charge:
                    sound.effectsSounds.PlayOneShot(sound.effectCharge1, v);
                    break;

                case SoundType.Sexy:
                    sound.effectsSounds.PlayOneShot(sound.effectSexy1, v);
                    break;

                case SoundType.No:
                    sound.effectsSounds.PlayOneShot(sound.effectNo1, v);
                    break;

                case SoundType.Explode:
                    // The integer Random.Range excludes its upper bound, so this gives 0, 1 or 2.
                    // Result 0 lands on the default branch, so each of the three clips has a
                    // one-in-three chance.
                    random = Random.Range(0, 3);
                    switch (random)
                    {
                        case 1:
                            sound.effectsSounds.PlayOneShot(sound.effectExplode1, v);
                            break;

                        case 2:
                            sound.effectsSounds.PlayOneShot(sound.effectExplode2, v);
                            break;

                        default:
                            sound.effectsSounds.PlayOneShot(sound.effectExplode3, v);
                            break;
                    }
                    break;

                case SoundType.End:
                    // This gives 0 or 1, so each of the two clips is equally likely.
                    random = Random.Range(0, 2);
                    switch (random)
                    {
                        case 1:
                            sound.unitSounds.PlayOneShot(sound.effectEnd1, v);
                            break;

                        default:
                            sound.unitSounds.PlayOneShot(sound.effectEnd2, v);
                            break;
                    }
                    break;

                case SoundType.Shoot:
                    random = Random.Range(0, 2);
                    switch (random)
                    {
                        case 1:
                            sound.unitSounds.PlayOneShot(sound.effectShoot1, v);
                            break;

                        default:
                            sound.unitSounds.PlayOneShot(sound.effectShoot2, v);
                            break;
                    }
                    break;

                case SoundType.Hit:
                    random = Random.Range(0, 3);
                    switch (random)
                    {
                        case 1:
                            sound.effectsSounds.PlayOneShot(sound.effectHit1, v);
                            break;

                        case 2:
                            sound.effectsSounds.PlayOneShot(sound.effectHit2, v);
                            break;

                        default:
                            sound.effectsSounds.PlayOneShot(sound.effectHit3, v);
                            break;
                    }
                    break;

                case SoundType.Laser:
                    random = Random.Range(0, 2);
                    switch (random)
                    {
                        case 1:
                            sound.unitSounds.PlayOneShot(sound.effectLaser1, v);
                            break;

                        default:
                            sound.unitSounds.PlayOneShot(sound.effectLaser2, v);
                            break;
                    }
                    break;

                case SoundType.Beep:
                    // This gives 0 to 3. Results 0 and 4 both pick the fourth clip through the
                    // default branch, but 4 never occurs, so the four clips share the odds evenly.
                    random = Random.Range(0, 4);
                    switch (random)
                    {
                        case 1:
                            sound.effectsSounds.PlayOneShot(sound.effectBeep1, v);
                            break;

                        case 2:
                            sound.effectsSounds.PlayOneShot(sound.effectBeep2, v);
                            break;

                        case 3:
                            sound.effectsSounds.PlayOneShot(sound.effectBeep3, v);
                            break;

                        default:
                            sound.effectsSounds.PlayOneShot(sound.effectBeep4, v);
                            break;
                    }
                    break;

                case SoundType.Missile:
                    random = Random.Range(0, 2);
                    switch (random)
                    {
                        case 1:
                            sound.unitSounds.PlayOneShot(sound.effectMissile1, v);
                            break;

                        default:
                            sound.unitSounds.PlayOneShot(sound.effectMissile2, v);
                            break;
                    }
                    break;
            }
        }
    }
}
