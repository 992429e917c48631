/*
 * Plays a timed bonus reveal. Every 0.5 s, bonus part one, part two and then the score bonus
 * appear in turn. Next, 200 points are added to the shared BubbleManager score and shown. The
 * score bonus then flashes for about two seconds, after which all three are hidden.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FallenBonus : MonoBehaviour {
    public GameObject bonusPartOne;
    public GameObject bonusPartTwo;
    public GameObject scorebonus;
    public GameObject score;
	
    /// <summary>
    /// This is not a Unity message, so another script must call it to start the sequence.
    /// </summary>
    public void  OnEnableBonus()
	{
        StartCoroutine(Shoot());
	}
	

	
	void OnDisableBonus()
	{
		bonusPartOne.SetActive (false);
		bonusPartTwo.SetActive (false);
		scorebonus.SetActive (false);
	}
	
	IEnumerator Shoot()
	{
		float travelledDistance  = 0;

		int count = 0;
		
		yield return new WaitForSeconds(0.5f);
		
		bonusPartOne.SetActive (true);
		
		yield return new WaitForSeconds(0.5f);
		
		bonusPartTwo.SetActive (true);
		
		yield return new WaitForSeconds(0.5f);
		
		scorebonus.SetActive (true);

		BubbleManager.currentscore += 200;
		score.GetComponent<Text>().text = BubbleManager.currentscore.ToString();
		
		// The distance grows 50 per second up to 100, which takes about two seconds. The colour
		// switches every 20 frames.
		while(travelledDistance  < 100f)
		{
			travelledDistance += (50 * Time.deltaTime);

			
			if(count < 20)
			{
               scorebonus.GetComponent<TextMesh>().color = new Color(0.58f,0.58f,0.988f,1);
				count ++;
				
			}
			else
			{
				count ++;

               scorebonus.GetComponent<TextMesh>().color = Color.yellow;
				
			}
			
			
			if(count == 40)
			{
				count = 0;
			}
			
			yield return 0;
		}
        OnDisableBonus();
	}
}
