/*
 * Drives the start prompt on a TextMesh. Until BubbleManager.starttime becomes true, it pulses the
 * material alpha between about 0.5 and 1. Every ten bound crossings, it swaps between the
 * fire-to-begin line and the goal for the current ModeController mode. FontController.english
 * decides the language. Once play starts, the alpha fades out.
 */
using UnityEngine;

public class FlashText : MonoBehaviour {

	private bool down = true;
	private bool up;
	private bool showGoal;
	
	private int count;
	
	private MeshRenderer ren;
	private Color color;

	// Use this for initialization
	void Start () 
	{
		ren = GetComponent<MeshRenderer>();
		color = ren.material.color;

		if(FontController.english)
		{
			GetComponent<TextMesh>().text = "FIRE  YOUR  FIRST\nEGG  TO  BEGIN!";
		}
		else
		{
			GetComponent<TextMesh>().text="Bắn Trứng \n để bắt đầu!" ;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(BubbleManager.starttime == false)
		{
			GetComponent<MeshRenderer>().enabled = true;
			
			// Alpha moves 0.025 per frame, so one half-swing between 0.5 and 1 takes about 20
			// frames. Crossing either bound increments count and reverses the direction.
			if(color.a >= 0.5 && down == true)
			{
				color.a -= 0.025f;
				ren.material.SetColor("_Color", color);
			}
			if(color.a < 0.5f)
			{
				count ++;
				down = false;
				up = true;
				
			}
			if(color.a <= 1 && up == true)
			{
				color.a += 0.025f;
				ren.material.SetColor("_Color", color);
			}
			if(color.a > 1)
			{
				count ++;
				down = true;
				up = false;
			}
		}
		else
		{
			// The check allows one last step down from zero, so the fade ends just below zero.
			if(color.a >= 0)
			{
				color.a -= 0.015f;
				ren.material.SetColor("_Color", color);
			}
		}
		// Ten crossings, roughly five full pulses, pass before the text flips.
		if(count > 9)
		{
			count = 0;
			showGoal = !showGoal;
			if(FontController.english)
			{
				if(showGoal==false)
				{
					GetComponent<TextMesh>().text = "FIRE  YOUR  FIRST\nEGG  TO  BEGIN!";
				}
				else
				{
					// These are separate ifs, so if several mode flags are true, the last matching
					// one sets the text.
					if(ModeController.isEndless)
					{
						GetComponent<TextMesh>().text="KEEP  THE  EGGS  FROM\nREACHING  THE  BOTTOM" ;
					}
					if(ModeController.isStomped)
					{
						GetComponent<TextMesh>().text="CLEAR  ALL  THE\nEGGS  TO  ADVANCE!" ;
					}
					if(ModeController.isFossil)
					{
						GetComponent<TextMesh>().text="BREAK  THE  FOSSIL  OUT\nOF  THE  EGGS  TO  ADVANCE" ;
					}
					if(ModeController.isTime)
					{
						GetComponent<TextMesh>().text="CLEAR  ALL  THE  EGGS\nAS  FAST  AS  YOU  CAN!" ;
					}
				}
			}
			else
			{
				if(showGoal==false)
				{
					GetComponent<TextMesh>().text="Bắn Trứng \n để bắt đầu!" ;
				}
				else
				{
					if(ModeController.isEndless)
					{
						GetComponent<TextMesh>().text="Hãy giữ trứng không \n xuống quá dây thừng." ;
					}
					if(ModeController.isStomped)
					{
						GetComponent<TextMesh>().text="Dọn sạch trứng để \n chơi màn tiếp theo." ;
					}
					if(ModeController.isFossil)
					{
						GetComponent<TextMesh>().text="Bắn rơi hóa thạch \n nhanh nhất có thể." ;
					}
					if(ModeController.isTime)
					{
						GetComponent<TextMesh>().text="Dọn sạch trứng \n nhanh nhất có thể." ;
					}
				}
			}
		}
	}
}
