/*
 * Holds the selected game mode as static flags that the menu and load scripts read and set.
 */
using UnityEngine;

public class ModeController : MonoBehaviour
{
    public GameObject level;
    public GameObject modepopup;
    public GameObject levelfossil;

    public static bool isEndless;
    public static bool isStomped;
    public static bool isFossil;
    public static bool isTime;
}
