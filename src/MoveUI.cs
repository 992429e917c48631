/*
 * Moves this object to the mouse position whenever OnDrag runs.
 */
using UnityEngine;

public class MoveUI : MonoBehaviour {

	public void  OnDrag() {
		transform.position = Input.mousePosition;
	
	}
}
