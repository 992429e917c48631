/*
 * Enabling waits one second, then passes the object to Recycle. Disabling cancels that pending
 * wait.
 */
using UnityEngine;
using System.Collections;

public class pstar : MonoBehaviour {

	
    void OnEnable()
    {
        StartCoroutine(Shoot());

    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator Shoot()
    {
        yield return new WaitForSeconds(1);
        this.gameObject.Recycle();
    }
}
