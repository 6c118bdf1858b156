/*
 * Holds one scene-wide music source and on/off flags for music and sound effects. These are
 * exposed through static methods that reach the instance set in Awake, so they cannot work before
 * that object has awoken. Each toggle also writes the choice into the save data and flushes it.
 */
using UnityEngine;

public class Audio_Manager : MonoBehaviour {

    public static Audio_Manager instance;

    public AudioSource _bgmAS;

    public bool _bgmEnable = true;
    public bool _sfxEnable = true;
    
	// Use this for initialization
	private void Awake () {
        instance = this;
        _bgmAS.loop = true;

        // Applying saved preferences through the toggles also writes them back and flushes once
        // for each.
        if (Data_Manager.IsBGMEnabled())
		{
			ToggleBGM(true);
		}
		else
		{
			ToggleBGM(false);
		}

		if (Data_Manager.IsSFXEnabled())
		{
			ToggleSFX(true);
		}
		else
		{
			ToggleSFX(false);
		}
    }

    public static void PlayBGM(AudioClip ac)
    {
        instance._bgmAS.clip = ac;
        instance._bgmAS.Play();
        // The clip is started and then paused, so a later ToggleBGM(true) resumes it through
        // UnPause without needing Play.
        if (!instance._bgmEnable)
        {
            instance._bgmAS.Pause();
        }
    }

    public static void PlaySFX(AudioSource audioSource)
    {
        if (instance._sfxEnable)
        {
            audioSource.Play();
        }
    }

    public static void ToggleBGM (bool toggle)
	{
        if (toggle)
        {
			instance._bgmAS.UnPause();
			instance._bgmEnable = true;
			Data_Manager.GetSaveData().musicEnable = true;
		}
        else
        {
            instance._bgmAS.Pause();
			instance._bgmEnable = false;
			Data_Manager.GetSaveData().musicEnable = false;
		}
		Data_Manager.Flush();
    }

    public static void ToggleSFX(bool toggle)
    {
        if (toggle)
        {
            instance._sfxEnable = true;
			Data_Manager.GetSaveData().sfxEnable = true;
		}
        else
        {
            instance._sfxEnable = false;
			Data_Manager.GetSaveData().sfxEnable = false;
		}
		Data_Manager.Flush();
    }
}
