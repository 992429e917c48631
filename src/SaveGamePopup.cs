/*
 * Marks the chosen save slot by tinting its image white and dimming the other three to grey, and
 * records that slot's file name in the static filename field for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;
public class SaveGamePopup : MonoBehaviour {
	/// <summary>
	/// Static, so the chosen name outlives this popup; it stays empty until slot2, slot3 or slot4
	/// runs.
	/// </summary>
	public static string filename = string.Empty;

	public Image Slot1Image;
	public Image Slot2Image;
	public Image Slot3Image;
	public Image Slot4Image;
	public Text Slot1Text;
	public Text Slot2Text;
	public Text Slot3Text;
	public Text Slot4Text;

	public static string savename = string.Empty;
	public static string savename1 = string.Empty;
	void Start () 
	{
		// The popup opens with slot 2 tinted as selected.
		Slot1Image.color = new Color(0.4f,0.4f,0.4f);
		Slot2Image.color = new Color(1f,1f,1f);
		Slot3Image.color = new Color(0.4f,0.4f,0.4f);
		Slot4Image.color = new Color(0.4f,0.4f,0.4f);
		
	}
	public void slot2()
	{
		Slot2Image.color = new Color(1f,1f,1f);
		Slot1Image.color = new Color(0.4f,0.4f,0.4f);
		Slot3Image.color = new Color(0.4f,0.4f,0.4f);
		Slot4Image.color = new Color(0.4f,0.4f,0.4f);
		filename = "slot2.txt";
	}
	public void slot3()
	{
		Slot3Image.color = new Color(1f,1f,1f);
		Slot2Image.color = new Color(0.4f,0.4f,0.4f);
		Slot1Image.color = new Color(0.4f,0.4f,0.4f);
		Slot4Image.color = new Color(0.4f,0.4f,0.4f);
		filename = "slot3.txt";
	}
	public void slot4()
	{
		Slot4Image.color = new Color(1f,1f,1f);
		Slot2Image.color = new Color(0.4f,0.4f,0.4f);
		Slot3Image.color = new Color(0.4f,0.4f,0.4f);
		Slot1Image.color = new Color(0.4f,0.4f,0.4f);
		filename = "slot4.txt";
	}
}
