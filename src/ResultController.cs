/*
 * Sets the mode title and the second stat label on the results screen from the active mode flag
 * and the language choice. The flags are checked in the order time, stomped, endless, fossil, so
 * only the first true one applies, and neither label changes if none is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultController : MonoBehaviour {
	
	public GameObject modetitle;
	public GameObject bestcombo;
	void Start () {

		var english = FontController.english;

		// Time mode labels the second stat as rows cleared; every other mode labels it as best
		// combo.
		if (ModeController.isTime)
		{
			if (english) {
				bestcombo.GetComponent<Text> ().text = "Rows Cleared:";
			} else {
				bestcombo.GetComponent <Text>().text = "Số hàng đã phá:";
			}	
			if (english) {
				modetitle.GetComponent <Text>().text = "TIME TRIAL HIGH SCORES";
			} else {
				modetitle.GetComponent <Text>().text = "BXH đua thời gian";
			}			
			
		}
		else if (ModeController.isStomped)
		{
			
			if (english) {
				modetitle.GetComponent <Text>().text = "STOMPED PUZZLE HIGH SCORES";
				bestcombo.GetComponent <Text>().text = "Best Combo:";
			} else {
				bestcombo.GetComponent <Text>().text = "Chuỗi cao nhất:";
				modetitle.GetComponent <Text>().text = "BXH khám phá Bản đồ";
			}			
			
		}
		else if (ModeController.isEndless)
		{
			
			if (english) {
				bestcombo.GetComponent <Text>().text = "Best Combo:";
				modetitle.GetComponent <Text>().text = "ENDLESS PUZZLE HIGH SCORES";
			} else {
				bestcombo.GetComponent <Text>().text = "Chuỗi cao nhất:";
				modetitle.GetComponent <Text>().text = "BXH kiểu cổ điển";
			}	
		}
		else if (ModeController.isFossil)
		{
			
			if (english) {
				bestcombo.GetComponent <Text>().text = "Best Combo:";
				modetitle.GetComponent <Text>().text = "FOSSIL PUZZLE HIGH SCORES";
			} else {
				bestcombo.GetComponent <Text>().text = "Chuỗi cao nhất:";
				modetitle.GetComponent <Text>().text = "BXH thu thập hóa thạch";
			}			
		}
	}
}
