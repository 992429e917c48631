/*
 * Records the clicked difficulty button in static flags, chosen by its GameObject name. It then
 * loads the mode_2 scene for whichever mode flag is set and reports that mode to analytics.
 */
using UnityEngine;

public class LevelController : MonoBehaviour {
    public static bool easy;
    public static bool normal;
    public static bool hard;
    public static bool choose = false;
    public static bool strategic;
    public static bool speed;

    public void OnClick()
    {
        choose = true;
        ScreenToMode.isPopup = false;
        if (this.gameObject.name == "easy")
            easy = true;
        else if (this.gameObject.name == "normal")
            normal = true;
        else if (this.gameObject.name == "hard")
            hard = true;

        // This chain is separate from the one above. A name outside both lists sets no flag, but
        // choose is still set.
        if (this.gameObject.name == "strategic")
            strategic = true;
        else if (this.gameObject.name == "speed")
            speed = true;
        // The flags are checked in this order, so Stomped wins if several are set. With none set,
        // no scene loads.
        if (ModeController.isStomped)
        {
            Application.LoadLevel ("mode_2");
            StaticInterop.AnalyticsStomped();
        }
        else if (ModeController.isEndless)
        {
            Application.LoadLevel("mode_2");
            StaticInterop.AnalyticsEndless();
        }
        else if (ModeController.isTime)
        {
            Application.LoadLevel("mode_2");
            StaticInterop.AnalyticsTime();
        }
        else if (ModeController.isFossil)
        {
            Application.LoadLevel("mode_2");
            StaticInterop.AnalyticsFossil();
        }
    }
}
