/*
 * Sets up the menu screen and keeps the music and effect volumes in step with two sliders saved to
 * PlayerPrefs. It passes Escape to the platform back handler only while isPopup is false.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenToMode : MonoBehaviour {

    public Slider music;
    public Slider soundfx;
    public GameObject norvizo;
    public static bool isPopup = false;
	// Use this for initialization
	void Start () {
        isPopup = false;
        Camera.main.aspect =9.0f/16.0f;
        SoundEffects.PlayInWorld(SoundEffectTypes.Amazonas, this.transform.position);
        // Both volumes default to 1.0 when nothing is saved yet.
        music.value = PlayerPrefs.GetFloat("music", 1.0f);
        soundfx.value = PlayerPrefs.GetFloat("sound", 1.0f);
        Screen.fullScreen = true;
    }

    // Update is called once per frame
    void Update () {
        SoundEffects.SetMusicVolume(music.value);
        SoundEffects.SetSoundVolume(soundfx.value);
        PlayerPrefs.SetFloat("music", music.value);
        PlayerPrefs.SetFloat("sound", soundfx.value);
        if (Input.GetKeyUp(KeyCode.Escape) && !isPopup)
        {
            StaticInterop.OnBackPressed();
            print("quitgame");
        }
    }
}
