/*
 * Spins this object about the fixed point (250, 30, -3): 120 degrees per second if named
 * bonus_sheet_0, otherwise 100.
 */
using UnityEngine;

public class bonus_sheet : MonoBehaviour {

	void Update ()
	{

		if (transform.name == "bonus_sheet_0") {
			transform.RotateAround (new Vector3 (250, 30, -3), Vector3.forward, 120 * Time.deltaTime);
		} else 
		{
			transform.RotateAround (new Vector3 (250, 30, -3), Vector3.forward, 100 * Time.deltaTime);
		}
	}
}
