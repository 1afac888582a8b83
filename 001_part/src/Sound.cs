/*
 * Plays the game's music and sound effects from one persistent object holding three audio sources:
 * music, general effects and unit sounds. The first instance to wake becomes the static singleton,
 * survives scene loads and creates the sources; later copies destroy themselves. Every static
 * method goes through that singleton, so it must have woken before any call. A mute flag saved in
 * PlayerPrefs gates music and effects. The last requested music type is remembered so music can
 * resume when sound is switched back on.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
    /// <summary>
    /// Guards Setup so a second call adds no further audio sources.
    /// </summary>
    bool isSetup=false; 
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

    AudioSource unitSounds;
    AudioSource music;
    AudioSource effectsSounds;

    static Sound sound;

    /// <summary>
    /// Last type passed to PlayMusic, kept even while muted.
    /// </summary>
    static MusicType levelMusicType = MusicType.None;
    static bool soundOn = true;
    public static bool IsOn()
    {
        return soundOn;
    }
	public static void SoundOn()
	{
		// A stored 2 means on and 1 means off. Setup treats only 1 as off, so 0, the value when
		// nothing is stored, leaves sound on.
		PlayerPrefs.SetInt("soundon", 2);
		soundOn = true;
		// The record is cleared first so PlayMusic does not take that type as already playing.
		MusicType type = levelMusicType;
		levelMusicType = MusicType.None;
		PlayMusic(type);
	} 
	public static void SoundOff()
	{
		PlayerPrefs.SetInt("soundon", 1);
		soundOn = false; 
		StopAllMusic();
	 } 
    public void Setup()
    {
        if (isSetup == false)
        {
	        sound = this;
	        // Sources are added only when the object has none, and the order of the three
	        // AddComponent calls decides which field gets which source. A rolloff factor of 0
	        // stops distance from lowering the volume.
	        if (GetComponent(typeof(AudioSource)) == null)
	        {
		        unitSounds = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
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
	    // A copy is destroyed when another Sound exists or the singleton is already set, such as
	    // one kept from an earlier scene.
	    if (!(FindObjectsOfType(typeof(Sound)).Length > 1 || sound != null))
	    {
	        Setup();

        }
        else
        {
            Destroy(gameObject); 
        }
    } 
	public static void StopAllMusic() 
	{
		sound.music.Stop();
	}
	public static void PlayMusic(MusicType type)
	{
		Debug.Log("music type " + levelMusicType);
		// When muted nothing starts, but the type is still recorded at the end. A request for the
		// type already recorded does not restart the clip, and None starts nothing.
		if (soundOn)
		{
			if (type == MusicType.Menu && levelMusicType != MusicType.Menu)
			{
				sound.music.Stop();
				// Menu music loops at volume 0.75, stage music at 0.4.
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
		levelMusicType = type;
	}
	public static void AdjustPitch()
	{
		// The square root softens the speed change: at timeScale 0.25 pitch becomes 0.5, and at 1
		// it stays 1.
		float newPitch = Mathf.Sqrt(Time.timeScale);
		sound.music.pitch = newPitch;
		sound.effectsSounds.pitch = newPitch;
		sound.unitSounds.pitch = newPitch;
	}
	public static void RandomPitch()
	{
		// Random.value lies in 0..1, giving pitch 0.6 to 1.4 on both effect sources while music
		// keeps its pitch.
		float newPitch = 0.6f + Random.value*0.8f;
		sound.effectsSounds.pitch = newPitch;
		sound.unitSounds.pitch = newPitch; 
	} 
    public static void PlaySound(SoundType type,float v)
    {
        // Zero or negative volume, or muted sound, plays nothing. Random.Range with int bounds
        // excludes the upper bound, so Range(0, 3) yields 0, 1 or 2, and 0 falls to default.
        if (v > 0 && soundOn) 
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
			{
				switch (Random.Range(0, 3))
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

			}
			// End, Shoot, Laser and Missile play through unitSounds; the other types use
			// effectsSounds.
			case SoundType.End:
			{
				switch (Random.Range(0, 2))
				{
					case 1:
						sound.unitSounds.PlayOneShot(sound.effectEnd1, v);
						break;
					default:
						sound.unitSounds.PlayOneShot(sound.effectEnd2, v);
						break;
				}
				break;
			}
			case SoundType.Shoot:
			{
				switch (Random.Range(0, 2))
				{
					case 1:
						sound.unitSounds.PlayOneShot(sound.effectShoot1, v);
						break;
					default:
						sound.unitSounds.PlayOneShot(sound.effectShoot2, v);
						break;
				}
				break;
			}
			case SoundType.Hit:
			{
				switch (Random.Range(0, 3))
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
			}
			case SoundType.Laser:
			{
				switch (Random.Range(0, 2))
				{
					case 1:
						sound.unitSounds.PlayOneShot(sound.effectLaser1, v);
						break;
					default:
						sound.unitSounds.PlayOneShot(sound.effectLaser2, v);
						break;
				}
				break;
			}
			case SoundType.Beep:
			{
				// Four beep clips: values 1 to 3 map directly, and 0 plays the fourth.
				switch (Random.Range(0, 4))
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
			}
			case SoundType.Missile:
			{
				switch (Random.Range(0, 2))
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
