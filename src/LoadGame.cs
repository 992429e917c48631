/*
 * Shows the four save-slot labels from PlayerPrefs. When a slot's file exists, it parses the
 * slot's label to preset the difficulty and mode flags, then opens the confirm popup.
 * LoadGamePopup and BackController read the static filename, isConfirm and isEmpty values
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class LoadGame : MonoBehaviour {
    public GameObject loadempty;
    public GameObject loadconfirm;

    public Text t1;
    public Text t2;
    public Text t3;
    public Text t4;
	public Text text1;

	public static string filename = string.Empty;
	public static bool isConfirm;
	public static bool isEmpty;

	void Start()
	{
		// The labels BubbleManager keeps for each save slot.
		t1.text = PlayerPrefs.GetString("slot1", t1.text);
		t2.text = PlayerPrefs.GetString("slot2", t2.text);
		t3.text = PlayerPrefs.GetString("slot3", t3.text);
		t4.text = PlayerPrefs.GetString("slot4", t4.text);
	}
	
	void ChooseSlot(string namefile ,string text)
	{
		filename = namefile;
		// Slot files live under the persistent data path; for example, slot2.txt gives
		// persistentDataPath + "/slot2.txt".
		string filepath = Application.persistentDataPath + "/" + filename;

		if (File.Exists(filepath)) 
		{
			isConfirm = true;
			loadconfirm.SetActive(true);
			text1.text = text;
			
			// The label's first line is read as difficulty-mode. For example, "Hard-Endless" gives
			// status[0] "Hard" and status[1] "Endless". Each field matches either of two fixed
			// labels.
			string [] statusplay=text1.text.Split('\n');
			string [] status=statusplay[0].Split('-');
			
			if(status[0]=="Easy" || status[0]=="Dễ")
			LevelController.easy=true;
			else if (status[0]=="Normal" || status[0]=="Bình Thường")
			LevelController.normal=true;
			else if (status[0]=="Hard" || status[0]=="Khó")
			LevelController.hard=true;
			else if (status[0]=="Strategic" || status[0]=="Chiến lược")
			LevelController.strategic=true;
			else if (status[0]=="Speed" || status[0]=="Tốc độ")
			LevelController.speed=true;
			
			if(status[1]=="Endless" || status[1]=="Cổ điển")
			ModeController.isEndless = true;
			else if (status[1]=="Stomped" || status[1]=="Bản đồ")
			ModeController.isStomped = true;
			else if (status[1]=="Time Trial" || status[1]=="Thời gian")
			ModeController.isTime = true;
			else if (status[1]=="Fossil" || status[1]=="Thu thập")
			ModeController.isFossil = true;
		} 
		else 
		{
			// A missing file shows the empty popup instead and sets no level or mode flags.
			loadempty.SetActive (true);
			isEmpty=true;
		}
	}

	public void OnSlot1 ()
    {
		ChooseSlot ("slot1.txt",t1.text);
    }

    public void OnSlot2()
    {
		ChooseSlot ("slot2.txt",t2.text);
    }

    public void OnSlot3()
    {
		ChooseSlot ("slot3.txt",t3.text);
    }

    public void OnSlot4()
    {
		ChooseSlot ("slot4.txt",t4.text);
	}
}
