/*
 * Makes a floating score text rise 100 units at 50 per second while flashing light blue and yellow
 * every 20 frames. It then passes the object to Recycle. Disabling the object stops the rise.
 */
using UnityEngine;
using System.Collections;

public class FlashScore : MonoBehaviour 
{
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
		float travelledDistance  = 0;

		int count = 0;
		
		while(travelledDistance  < 100f)
		{
			travelledDistance += 50 * Time.deltaTime;
			transform.position += transform.up * (50 * Time.deltaTime);

			
			if(count < 20)
			{
				this.GetComponent<TextMesh>().color = new Color(0.58f,0.58f,0.988f,1);
				count ++;
				
			}
			else
			{
				count ++;
				this.GetComponent<TextMesh>().color = Color.yellow;
				
			}
			
			
			if(count == 40)
			{
				count = 0;
			}
			
			yield return 0;
		}
		this.gameObject.Recycle();
	}
}
