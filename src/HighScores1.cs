/*
 * Hides a highscore panel and clears the shared HighScores.isPopup flag.
 */
using UnityEngine;

public class HighScores1 : MonoBehaviour {

	public GameObject highscores;

	public void OnClose()
	{

        HighScores.isPopup = false;

        highscores.SetActive(false);

    }


}
