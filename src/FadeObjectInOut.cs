/*
 * Sets the caption on a Unity UI Text component on the same GameObject, plus simple switches for
 * its visibility and opacity. The four caption methods work the same way: each first enables the
 * Text and then picks a string by an integer index, so the caller only passes a level or piece
 * number. Each Vietnam method uses the same index ranges and case order as its English
 * counterpart, so one index selects the matching entry in either method. Visibility (enabled) and
 * opacity (color alpha) are set independently, so a Text can be enabled yet fully transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeObjectInOut : MonoBehaviour {
	public BubbleManager bubblemanager;

	/// <summary>
	/// Maps a level index in 0–29 to a two-line caption: round label, newline, round title. The
	/// round number restarts at indices 9 and 18, so 0–8 give Rounds 1–9, 9–17 give Rounds 1–9
	/// again, and 18–29 give Rounds 1–12. For example, index 20 gives Round 3 and Mega Jumble.
	/// </summary>
	public void StompedEnglish(int index)
	{
		// Enabling comes before the switch, and the switch has no default. So an index outside
		// 0–29 still shows the Text, with whatever caption it already held.
		GetComponent<Text>().enabled = true;
		switch(index)
		{
		case 0:
			GetComponent<Text>().text = "Round 1\nEasy as pie";
			break;
		case 1:
			GetComponent<Text>().text = "Round 2\nZig Zag";
			break;
		case 2:
			GetComponent<Text>().text = "Round 3\nLets Get Serious";
			break;
		case 3:
			GetComponent<Text>().text = "Round 4\nGolden Eggs";
			break;
		case 4:
			GetComponent<Text>().text = "Round 5\nStalacties";
			break;
		case 5:
			GetComponent<Text>().text = "Round 6\n Tilted Towers";
			break;
		case 6:
			GetComponent<Text>().text = "Round 7\nButterfly";
			break;
		case 7:
			GetComponent<Text>().text = "Round 8\nUnder the Rainbow";
			break;
		case 8:
			GetComponent<Text>().text = "Round 9\nStonewall";
			break;
		case 9:
			GetComponent<Text>().text = "Round 1\nPretty easy!";
			break;
		case 10:
			GetComponent<Text>().text = "Round 2\nZig Zag";
			break;
		case 11:
			GetComponent<Text>().text = "Round 3\nGet to the point";
			break;
		case 12:
			GetComponent<Text>().text = "Round 4\nLattice";
			break;
		case 13:
			GetComponent<Text>().text = "Round 5\nTrapeze";
			break;
		case 14:
			GetComponent<Text>().text = "Round 6\nScrambled Eggs";
			break;
		case 15:
			GetComponent<Text>().text = "Round 7\nStarry Night";
			break;
		case 16:
			GetComponent<Text>().text = "Round 8\nTemptation";
			break;
		case 17:
			GetComponent<Text>().text = "Round 9\nBig Money";
			break;
		case 18:
			GetComponent<Text>().text = "Round 1\nNot so Easy";
			break;
		case 19:
			GetComponent<Text>().text = "Round 2\nSpiderweb";
			break;
		case 20:
			GetComponent<Text>().text = "Round 3\nMega Jumble";
			break;
		case 21:
			GetComponent<Text>().text = "Round 4\nBlockade!";
			break;
		case 22:
			GetComponent<Text>().text = "Round 5\nPretty Pattern";
			break;
		case 23:
			GetComponent<Text>().text = "Round 6\nRicochet";
			break;
		case 24:
			GetComponent<Text>().text = "Round 7\nThe Squeeze";
			break;
		case 25:
			GetComponent<Text>().text = "Round 8\nHoneycomb";
			break;
		case 26:
			GetComponent<Text>().text = "Round 9\nThink Fast!";
			break;
		case 27:
			GetComponent<Text>().text = "Round 10\nCastle Dynomite";
			break;
		case 28:
			GetComponent<Text>().text = "Round 11\nEggtrap";
			break;
		case 29:
			GetComponent<Text>().text = "Round 12\nUltimate Eggs";
			break;
		}
	}

	/// <summary>
	/// Uses the same index layout as StompedEnglish, with a different first-line prefix. The
	/// second-line titles match the English list entry by entry.
	/// </summary>
	public void StompedVietnam(int index)
	{
		GetComponent<Text>().enabled = true;
		switch(index)
		{
		case 0:
			GetComponent<Text>().text = "Voøng 1\nEasy as pie";
			break;
		case 1:
			GetComponent<Text>().text = "Voøng 2\nZig Zag";
			break;
		case 2:
			GetComponent<Text>().text = "Voøng 3\nLets Get Serious";
			break;
		case 3:
			GetComponent<Text>().text = "Voøng 4\nGolden Eggs";
			break;
		case 4:
			GetComponent<Text>().text = "Voøng 5\nStalacties";
			break;
		case 5:
			GetComponent<Text>().text = "Voøng 6\n Tilted Towers";
			break;
		case 6:
			GetComponent<Text>().text = "Voøng 7\nButterfly";
			break;
		case 7:
			GetComponent<Text>().text = "Voøng 8\nUnder the Rainbow";
			break;
		case 8:
			GetComponent<Text>().text = "Voøng 9\nStonewall";
			break;
		case 9:
			GetComponent<Text>().text = "Voøng 1\nPretty easy!";
			break;
		case 10:
			GetComponent<Text>().text = "Voøng 2\nZig Zag";
			break;
		case 11:
			GetComponent<Text>().text = "Voøng 3\nGet to the point";
			break;
		case 12:
			GetComponent<Text>().text = "Voøng 4\nLattice";
			break;
		case 13:
			GetComponent<Text>().text = "Voøng 5\nTrapeze";
			break;
		case 14:
			GetComponent<Text>().text = "Voøng 6\nScrambled Eggs";
			break;
		case 15:
			GetComponent<Text>().text = "Voøng 7\nStarry Night";
			break;
		case 16:
			GetComponent<Text>().text = "Voøng 8\nTemptation";
			break;
		case 17:
			GetComponent<Text>().text = "Voøng 9\nBig Money";
			break;
		case 18:
			GetComponent<Text>().text = "Voøng 1\nNot so Easy";
			break;
		case 19:
			GetComponent<Text>().text = "Voøng 2\nSpiderweb";
			break;
		case 20:
			GetComponent<Text>().text = "Voøng 3\nMega Jumble";
			break;
		case 21:
			GetComponent<Text>().text = "Voøng 4\nBlockade!";
			break;
		case 22:
			GetComponent<Text>().text = "Voøng 5\nPretty Pattern";
			break;
		case 23:
			GetComponent<Text>().text = "Voøng 6\nRicochet";
			break;
		case 24:
			GetComponent<Text>().text = "Voøng 7\nThe Squeeze";
			break;
		case 25:
			GetComponent<Text>().text = "Voøng 8\nHoneycomb";
			break;
		case 26:
			GetComponent<Text>().text = "Voøng 9\nThink Fast!";
			break;
		case 27:
			GetComponent<Text>().text = "Voøng 10\nCastle Dynomite";
			break;
		case 28:
			GetComponent<Text>().text = "Voøng 11\nEggtrap";
			break;
		case 29:
			GetComponent<Text>().text = "Voøng 12\nUltimate Eggs";
			break;
		}
	}

	/// <summary>
	/// Captions one fossil fragment from a single flat index. Each fossil owns three consecutive
	/// indices, which covers fifteen fossils across indices 0–44.
	/// </summary>
	public void FossilEnglish(int index)
	{
		GetComponent<Text>().enabled = true;
		// Integer division picks the fossil, and the remainder plus one gives the fragment number
		// 1–3. For example, index 7 gives fossil 7 / 3 = 2 (Second Cambrian Fossil) and fragment 7
		// % 3 + 1 = 2.
		int fossil = index / 3;
		int fragment = (index % 3) + 1;
		// The cases are not grouped by period; for example, Cambrian and Permian entries
		// alternate. The case number alone decides the caption.
		switch (fossil)
		{
		case 0:
			GetComponent<Text>().text = "First Cambrian Fossil";
			break;
		case 1:
			GetComponent<Text>().text = "First Permian Fossil";
			break;
		case 2:
			GetComponent<Text>().text = "Second Cambrian Fossil";
			break;
		case 3:
			GetComponent<Text>().text = "Second Permian Fossil";
			break;
		case 4:
			GetComponent<Text>().text = "First Devonian Fossil";
			break;
		case 5:
			GetComponent<Text>().text = "Third Permian Fossil";
			break;
		case 6:
			GetComponent<Text>().text = "First Triassic Fossil";
			break;
		case 7:
			GetComponent<Text>().text = "First Jurassic Fossil";
			break;
		case 8:
			GetComponent<Text>().text = "First Cretaceous Fossil";
			break;
		case 9:
			GetComponent<Text>().text = "Second Jurassic Fossil";
			break;
		case 10:
			GetComponent<Text>().text = "Second Cretaceous Fossil";
			break;
		case 11:
			GetComponent<Text>().text = "Third Cretaceous Fossil";
			break;
		case 12:
			GetComponent<Text>().text = "Third Jurassic Fossil";
			break;
		case 13:
			GetComponent<Text>().text = "Four Cretaceous Fossil";
			break;
		case 14:
			GetComponent<Text>().text = "T-rex Fossil";
			break;
		}
		// This runs after the switch, so every call adds a fragment line. If no case matched, the
		// line is appended to the text already shown.
		GetComponent<Text>().text += "\nFragment #" + fragment;
	}
	
	/// <summary>
	/// Uses the same index split and the same case order as FossilEnglish, so index 7 lands on case
	/// 2 here as well.
	/// </summary>
	public void FossilVietnam(int index)
	{
		GetComponent<Text>().enabled = true;
		int fossil = index / 3;
		int fragment = (index % 3) + 1;
		switch (fossil)
		{
		case 0:
			GetComponent<Text>().text = "Hoùa thaïch 1 kyû Cambri";
			break;
		case 1:
			GetComponent<Text>().text = "Hoùa thaïch 1 kyû Permi";
			break;
		case 2:
			GetComponent<Text>().text = "Hoùa thaïch 2 kyû Cambri";
			break;
		case 3:
			GetComponent<Text>().text = "Hoùa thaïch 2 kyû Permi";
			break;
		case 4:
			GetComponent<Text>().text = "Hoùa thaïch 1 kyû Devon";
			break;
		case 5:
			GetComponent<Text>().text = "Hoùa thaïch 3 kyû Permi";
			break;
		case 6:
			GetComponent<Text>().text = "Hoùa thaïch 1 kyû Trias";
			break;
		case 7:
			GetComponent<Text>().text = "Hoùa thaïch 1 kyû Jura";
			break;
		case 8:
			GetComponent<Text>().text = "Hoùa thaïch 1 kyû Phaán traéng";
			break;
		case 9:
			GetComponent<Text>().text = "Hoùa thaïch 2 kyû Jura";
			break;
		case 10:
			GetComponent<Text>().text = "Hoùa thaïch 2 kyû Phaán traéng";
			break;
		case 11:
			GetComponent<Text>().text = "Hoùa thaïch 3 kyû Phaán traéng";
			break;
		case 12:
			GetComponent<Text>().text = "Hoùa thaïch 3 kyû Jura";
			break;
		case 13:
			GetComponent<Text>().text = "Hoùa thaïch 4 kyû Phaán traéng";
			break;
		case 14:
			GetComponent<Text>().text = "Hoùa thaïch T-rex";
			break;
		}
		// Unlike the English version, this fragment line starts with a space after the newline.
		GetComponent<Text>().text += "\n Maûnh vôõ #" + fragment;
	}



	/// <summary>
	/// Turning off the component hides the caption without clearing its string, so a later
	/// EnableText shows the last caption again.
	/// </summary>
	public void DisableText()
	{
		GetComponent<Text>().enabled = false;
	}

	public void EnableText()
	{
		GetComponent<Text>().enabled = true;
	}

	/// <summary>
	/// Sets white at zero alpha, so the Text stays enabled and keeps its string but draws nothing.
	/// Any other colour it had is replaced.
	/// </summary>
	public void DisableColor()
	{
		GetComponent<Text>().color = new Color (1,1,1,0);
	}
	/// <summary>
	/// Restores opaque white, which also replaces any other colour the Text had.
	/// </summary>
	public void EnableColor()
	{
		GetComponent<Text>().color = new Color (1,1,1,1);
	}
}
