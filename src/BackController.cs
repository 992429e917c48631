/*
 * Handles the Escape key on the menu screen by closing whichever popup the static UIManager flags
 * say is open, one layer at a time. Each branch hides its popup through the Animator's isDisplayed
 * parameter. Each branch also defers a flag change with Invoke, so other Escape checks in the same
 * frame still see the old state.
 */
using UnityEngine;

public class BackController : MonoBehaviour {
    public GameObject modepopup;
    public GameObject optionspopup;
    public GameObject level;
    public GameObject continuepopup;
    public GameObject levelfossil;

    void Update()
    {
        // Skipped while a high-score popup or the mode popup is up, so that Escape closes only the
        // topmost layer.
        if (Input.GetKeyUp(KeyCode.Escape) && UIManager.isOptions && !HighScores.isPopup && !UIManager.isMode)
        {
            Invoke("SetPopup", 0.1f);
            UIManager.isOptions = false;
            optionspopup.GetComponent<Animator>().SetBool("isDisplayed", false);
        }
        if (Input.GetKeyUp(KeyCode.Escape) && UIManager.isSave && !LoadGame.isConfirm && !LoadGame.isEmpty && !UIManager.isMode)
        {
            Invoke("SetPopup", 0.1f);
            UIManager.isSave = false;
            continuepopup.GetComponent<Animator>().SetBool("isDisplayed", false);
        }
        if (Input.GetKeyUp(KeyCode.Escape) && UIManager.isMode && !UIManager.isLevel && !UIManager.isLevelfossil)
        {
            Invoke("SetPopup", 0.1f);
            UIManager.isMode = false;
            modepopup.GetComponent<Animator>().SetBool("isDisplayed", false);
        }
        // From a level list, Escape clears all mode flags and reopens the mode popup. isMode is
        // set back to true only 0.1 seconds later, in SetBool.
        if (Input.GetKeyUp(KeyCode.Escape) && (UIManager.isLevel || UIManager.isLevelfossil))
        {
            if (!UIManager.isMode)
            {
                Invoke("SetBool", 0.1f);
                ModeController.isEndless = false;
                ModeController.isFossil = false;
                ModeController.isStomped = false;
                ModeController.isTime = false;
                level.GetComponent<Animator>().SetBool("isDisplayed", false);
                levelfossil.GetComponent<Animator>().SetBool("isDisplayed", false);
                modepopup.GetComponent<Animator>().SetBool("isDisplayed", true);
            }
        }
    }

    void SetBool()
    {
        UIManager.isLevel = false;
        UIManager.isLevelfossil = false;
        UIManager.isMode = true;
    }
    void SetPopup()
    {
        ScreenToMode.isPopup = false;
    }
}
