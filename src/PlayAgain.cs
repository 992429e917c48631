/*
 * Restarts play in the active mode. OnAgain closes the lose popup, and playAgain reloads 0.3
 * seconds later; PlayAgain1 resets state and reloads immediately, delaying only the touch and
 * pause-popup reset.
 */
using UnityEngine;

public class PlayAgain : MonoBehaviour {
public BubbleManager controller;
public GameObject losepopup;
public GameObject scrollview;
public GameObject pausepopup;
public GameObject abcd;
public GameObject rope;

public MuseumController museum;

	public void OnAgain()
	{
         controller._endlose = false; 
		 BubbleManager.combo_or_rows = 0;
		 abcd.SetActive(true);
	controller.DisableResult(losepopup.GetComponent<Animator>());
		// Invoke looks up the method by name, so renaming playAgain breaks the delayed restart.
		Invoke("playAgain",0.3f);
	}

	public void PlayAgain1()
	{
		controller._endlose = false; 
		 BubbleManager.combo_or_rows = 0;
		 BubbleManager.paused = false;
		 museum.HideAllFragment();
	 	 scrollview.SetActive(false);
		 BubbleManager._isBonus = false;
		 BubbleManager.isBonusMulti = false;
		 Invoke("settouch",0.2f);
        if(LevelController.normal== true)
   	   BubbleManager.number =9;
   	   // If both flags are true, hard is checked last, so 18 wins.
   	   if(LevelController.hard== true)
   	   	BubbleManager.number =18;
   	   StaticInterop.StopBannerAds();
   	   // This lowers the rope's world position by 207 units on each call in time mode.
   	   if(ModeController.isTime== true)
   	   rope.transform.position -= Vector3.up * 207;
   	   BubbleManager._first = true;
   	   // The else-if chain loads the first true mode in this order; if no mode is set, no level
   	   // loads.
   	   if(ModeController.isStomped == true)
		controller.LoadNextLevel();
   	   else if(ModeController.isEndless == true)
		controller.LoadEndless();
   	    else if(ModeController.isTime == true)
		controller.LoadTimeTrial();
		else if(ModeController.isFossil == true)
		controller.LoadFossil();
	}

	void settouch()
	{
		BubbleManager.istouch =true;
		pausepopup.SetActive(false);
	}

	void playAgain()
	{
		 BubbleManager.isBonusMulti = false;
		 BubbleManager._isBonus = false;
		 BubbleManager.istouch = true;
	
		 museum.HideAllFragment();
	 	 scrollview.SetActive(false);
		 if(ModeController.isStomped == true)
		controller.LoadNextLevel();
	   else if(ModeController.isEndless == true)
		controller.LoadEndless();
	    else if(ModeController.isTime == true)
		controller.LoadTimeTrial();
		else if(ModeController.isFossil == true)
		controller.LoadFossil();
	}
}
