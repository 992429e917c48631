using UnityEngine;

/// <summary>
/// One shared 2D source plays every effect. music tracks only the object from the latest
/// PlayInWorld call.
/// </summary>
public static class SoundEffects
{
    private static GameObject soundfx;
    private static GameObject music=null;
    public static void Play(SoundEffectTypes effectToPlay)
    {
        //Get access to 2d sound effects audio source
        //Load the clip stored in the resources folder and assign it to the Audio Source
        //Play the Sound clip
        GetAudioSource().clip = GetSoundEffect(effectToPlay);
		GetAudioSource().Play();
		// The mute check runs after Play starts. PlayerPrefs.GetFloat returns 0 for a missing key,
		// so with no "sound" value the effect is muted. The volume stays 0 until SetSoundVolume is
		// called.
		if (PlayerPrefs.GetFloat("sound")==0)
			GetAudioSource().volume = 0;
    }

    public static GameObject PlayInWorld(SoundEffectTypes effectToPlay, Vector3 positionToPlayAt)
    {
        //Instantiate a new gameObject
        //Move the game object to the desired position
        //Get the Audiosource on the gameObject and load the desired effect
        music = new GameObject("Music Object");
        music.transform.position = positionToPlayAt;

        music.AddComponent<AudioSource>();
        
        // Starts silent. The caller raises it through SetMusicVolume.
        music.GetComponent<AudioSource>().volume = 0;
        music.GetComponent<AudioSource>().clip = GetSoundEffect(effectToPlay);
        music.GetComponent<AudioSource>().Play();
        music.GetComponent<AudioSource>().loop = true;
        music.GetComponent<AudioSource>().priority = 1;
        return music;
    }

    static AudioSource GetAudioSource()
    {
        //Check if there is an exisiting "Sound Fx Object" game object
        //Get the AudioSource component and return it
        //If it doesn't exist create it
        if(soundfx == null)
        {
            soundfx = new GameObject("Sound Fx Object");
            soundfx.AddComponent<AudioSource>();
        }
        return soundfx.GetComponent<AudioSource>();

    }
    public static void SetSoundVolume(float newVolume)
    {
        GetAudioSource().volume = newVolume;
    }

    /// <summary>
    /// music is null until PlayInWorld has run, so this and GetMusicVolume throw before then.
    /// </summary>
    public static void SetMusicVolume(float newVolume)
    {
        music.GetComponent<AudioSource>().volume = newVolume;
    }
	public static float GetSoundFxVolume()
	{
		return GetAudioSource().volume;
	}
	public static float GetMusicVolume()
	{
		return music.GetComponent<AudioSource>().volume;
	}
    /// <summary>
    /// Loads from Resources on every call. Returns null for an unlisted type or a clip that is
    /// missing or not an AudioClip.
    /// </summary>
    static AudioClip GetSoundEffect(SoundEffectTypes effectToPlay)
    {
        //Switch to get the sound to play based on the enum "effectToPlay"
		switch(effectToPlay)
        {
            case SoundEffectTypes.Amazonas:
                return Resources.Load("MusicAndFx/Amazonas") as AudioClip;
            case SoundEffectTypes.DestroyGroup:
                return Resources.Load("MusicAndFx/destroy_group") as AudioClip;
            case SoundEffectTypes.GameOver:
                return Resources.Load("MusicAndFx/xgameover") as AudioClip;
            case SoundEffectTypes.Aooga:
                return Resources.Load("MusicAndFx/Aooga") as AudioClip;
            case SoundEffectTypes.Lose:
                return Resources.Load("MusicAndFx/lose") as AudioClip;
            case SoundEffectTypes.NewRootSolo:
                return Resources.Load("MusicAndFx/newroot_solo") as AudioClip;
            case SoundEffectTypes.Lauch:
                return Resources.Load("MusicAndFx/Lauch") as AudioClip;
            case SoundEffectTypes.Omniphilia:
                return Resources.Load("MusicAndFx/Omniphilia") as AudioClip;
            case SoundEffectTypes.Rebound:
                return Resources.Load("MusicAndFx/rebound") as AudioClip;
            case SoundEffectTypes.Stick:
                return Resources.Load("MusicAndFx/stick") as AudioClip;
            default:
                return null;
        }
		
			
    }
}
