using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

	public static bool isOptions;
	public static bool isSave;
	public static bool isMode;
	public static bool isLevel;
	public static bool isLevelfossil;

	void Start () {
		isOptions = false;
		isSave = false;
		isMode = false;
		isLevel = false;
		isLevelfossil = false;

		ModeController.isEndless = false;
		ModeController.isFossil = false;
		ModeController.isStomped = false;
		ModeController.isTime = false;

		LevelController.choose = false;
		LevelController.normal = false;
		LevelController.hard = false;
		LevelController.easy = false;
		LevelController.strategic = false;
		LevelController.speed = false;
	}

	public void ShowListApp()
	{
		#if UNITY_ANDROID
		StaticInterop.ShowAdsListApp();
		#endif
	}

	public void DisableOptions(Animator anim){
		anim.SetBool("isDisplayed", false);
		ScreenToMode.isPopup = false;
		isOptions = false;
	}
	public void EnableOptions(Animator anim){
		anim.SetBool("isDisplayed", true);
		ScreenToMode.isPopup = true;
		isOptions = true;
	}

	public void DisableSave(Animator anim){
		anim.SetBool("isDisplayed", false);
		ScreenToMode.isPopup = false;
		isSave = false;
	}
	public void EnableSave(Animator anim){
		anim.SetBool("isDisplayed", true);
		ScreenToMode.isPopup = true;
		isSave = true;
	}

	public void DisableMode(Animator anim){
		anim.SetBool("isDisplayed", false);
		ScreenToMode.isPopup = false;
		isMode = false;
	}

	public void DisableMode1(Animator anim){
		anim.SetBool("isDisplayed", false);
	}

	public void EnableMode(Animator anim){
		anim.SetBool("isDisplayed", true);
		ScreenToMode.isPopup = true;
		isMode = true;
	}

	public void DisableLevel(Animator anim){
		anim.SetBool("isDisplayed", false);
		isMode = true;
		isLevel = false;
		isLevelfossil = false;

		ModeController.isEndless = false;
		ModeController.isFossil = false;
		ModeController.isStomped = false;
		ModeController.isTime = false;
	}
	
	public void EnableLevelendless(Animator anim){
		anim.SetBool("isDisplayed", true);
		isLevel = true;
		isMode = false;

		ModeController.isEndless = true;
	}

	public void EnableLevelstomped(Animator anim){
		anim.SetBool("isDisplayed", true);
		isLevel = true;
		isMode = false;

		ModeController.isStomped = true;
	}

	public void EnableLeveltime(Animator anim){
		anim.SetBool("isDisplayed", true);
		isLevel = true;
		isMode = false;

		ModeController.isTime = true;
	}

	public void EnableLevelfossil(Animator anim){
		anim.SetBool("isDisplayed", true);
		isLevelfossil = true;
		isMode = false;

		ModeController.isFossil = true;
	}

}
