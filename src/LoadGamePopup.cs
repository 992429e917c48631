/*
 * Drives the load-game confirm and empty popups that LoadGame opens. Escape or Cancel discards the
 * preset difficulty and mode flags, and Ok dismisses the empty notice. OnPlay keeps the flags and
 * loads the mode_2 scene with load set.
 */
using UnityEngine;

public class LoadGamePopup : MonoBehaviour {
    public GameObject loadcomfirm;
    public GameObject loadempty;

    public static bool load=false;
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && LoadGame.isConfirm)
        {
            // Closing the confirm popup discards the flags LoadGame.ChooseSlot set from the slot label.
            LevelController.choose = false;
            LevelController.hard = false;
            LevelController.easy = false;
            LevelController.normal = false;
            LevelController.strategic = false;
            LevelController.speed = false;

            ModeController.isTime = false;
            ModeController.isEndless = false;
            ModeController.isStomped = false;
            ModeController.isFossil = false;

            loadcomfirm.SetActive(false);
            // isConfirm is cleared 0.1 seconds later so this same Escape release does not also
            // close the continue popup. That popup's BackController branch waits for isConfirm to
            // be false.
            Invoke("SetConfirm", 0.1f);
        }
        if (Input.GetKeyUp(KeyCode.Escape) && LoadGame.isEmpty)
        {
            loadempty.SetActive(false);
            Invoke("SetEmpty", 0.1f);
        }
    }
    void SetConfirm()
    {
        LoadGame.isConfirm = false;
    }
    void SetEmpty()
    {
        LoadGame.isEmpty = false;
    }
    /// <summary>
    /// choose is set here as LevelController.OnClick does, since the level buttons are bypassed.
    /// Difficulty and mode come from the flags ChooseSlot set.
    /// </summary>
    public void OnPlay()
    {
        load = true;
        UIManager.isSave = false;
        LevelController.choose = true;
        Application.LoadLevel("mode_2");
        StaticInterop.AnalyticsLoadGame();
    }

    public void Cancel()
    {
        LevelController.choose = false;
        LevelController.hard = false;
        LevelController.easy = false;
        LevelController.normal = false;
        LevelController.strategic = false;
        LevelController.speed = false;

        ModeController.isTime = false;
        ModeController.isEndless = false;
        ModeController.isStomped = false;
        ModeController.isFossil = false;
        loadcomfirm.SetActive(false);
        // Unlike the Escape path, Cancel clears isConfirm at once, because no key release is
        // pending.
        LoadGame.isConfirm = false;
    }
    public void Ok()
    {
        loadempty.SetActive(false);
        LoadGame.isEmpty = false;
    }
}
