/*
 * Hides its own game object, and any children, when Stop is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreTutorial : MonoBehaviour
{

    public void Stop()
    {
        gameObject.SetActive(false);
        return;
    }


}
