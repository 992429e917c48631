/*
 * Builds a localized game-mode label when the scene starts, and swaps the textures of four shared
 * materials to match the current bubble type. Start reads static flags on LevelController
 * (difficulty) and ModeController (mode), and picks English or Vietnamese text from
 * FontController.english. It writes a difficulty word, then appends a mode word. ThayDoiManhVo
 * reads BubbleManager.currenttype each time it is called. It assigns one four-texture group to
 * e1–e4, so every renderer sharing those materials changes together.
 */
using UnityEngine.UI;
using UnityEngine;

public class ChangeTexture : MonoBehaviour {
	

	/// <summary>
	/// The four materials whose mainTexture is replaced; texture N of the chosen group always goes
	/// to material eN.
	/// </summary>
	public Material e1;
	public Material e2;
	public Material e3;
	public Material e4;


	/// <summary>
	/// Textures come in groups of four sharing a prefix; which prefix serves which bubble type is
	/// fixed by the switch in ThayDoiManhVo, not by the order declared here.
	/// </summary>
	public Texture b1;
	public Texture b2;
	public Texture b3;
	public Texture b4;

	public Texture r1;
	public Texture r2;
	public Texture r3;
	public Texture r4;

	public Texture g1;
	public Texture g2;
	public Texture g3;
	public Texture g4;

	public Texture y1;
	public Texture y2;
	public Texture y3;
	public Texture y4;

	public Texture s1;
	public Texture s2;
	public Texture s3;
	public Texture s4;

	public Texture bl1;
	public Texture bl2;
	public Texture bl3;
	public Texture bl4;

	public Texture o1;
	public Texture o2;
	public Texture o3;
	public Texture o4;

	public Texture v1;
	public Texture v2;
	public Texture v3;
	public Texture v4;

	public Texture gr1;
	public Texture gr2;
	public Texture gr3;
	public Texture gr4;

	public Texture p1;
	public Texture p2;
	public Texture p3;
	public Texture p4;

	public Texture a1;
	public Texture a2;
	public Texture a3;
	public Texture a4;


	public Texture m1;
	public Texture m2;
	public Texture m3;
	public Texture m4;


	public Texture n1;
	public Texture n2;
	public Texture n3;
	public Texture n4;

	public Texture z1;
	public Texture z2;
	public Texture z3;
	public Texture z4;

	public Texture x1;
	public Texture x2;
	public Texture x3;
	public Texture x4;

	public Texture q1;
	public Texture q2;
	public Texture q3;
	public Texture q4;

	public Texture t1;
	public Texture t2;
	public Texture t3;
	public Texture t4;

	/// <summary>
	/// Label filled once in Start; later flag changes are not reflected until the component starts
	/// again.
	/// </summary>
	public Text modegame;
	void Start()
	{
		if (FontController.english)
		{
			// Difficulty flags are tested in a fixed priority, so the first true one wins; if none
			// is true, the label keeps its earlier text and the mode word is still appended to it.
			if(LevelController.hard)
			{
				modegame.text="HARD ";
			}
			else if(LevelController.normal)
			{
				modegame.text="NORMAL ";
			}
			else if(LevelController.easy)
			{
				modegame.text="EASY ";
			}
			else if(LevelController.strategic)
			{
				modegame.text="STRATEGIC ";
			}
			else if(LevelController.speed)
			{
				modegame.text="SPEED ";
			}

			// The mode word is appended after the difficulty word and its trailing space, e.g.
			// hard plus isTime gives "HARD TIME TRIAL"; with no mode flag the trailing space
			// stays.
			if(ModeController.isEndless)
			{
				modegame.text+="ENDLESS";
			}
			else if(ModeController.isStomped)
			{
				modegame.text+="STOMPED";
			}
			else if(ModeController.isTime)
			{
				modegame.text+="TIME TRIAL";
			}
			else if(ModeController.isFossil)
			{
				modegame.text+="FOSSIL";
			}
		}
		else
		{
			// Same flags in the same priority order as the English branch, so both languages pick
			// the same combination.
			if(LevelController.hard)
			{
				modegame.text="KHÓ ";
			}
			else if(LevelController.normal)
			{
				modegame.text="BÌNH THƯỜNG ";
			}
			else if(LevelController.easy)
			{
				modegame.text="DỄ ";
			}
			else if(LevelController.strategic)
			{
				modegame.text="CHIẾN LƯỢC ";
			}
			else if(LevelController.speed)
			{
				modegame.text="TỐC ĐỘ ";
			}

			if(ModeController.isEndless)
			{
				modegame.text+="CỔ ĐIỂN";
			}
			else if(ModeController.isStomped)
			{
				modegame.text+="BẢN ĐỒ";
			}
			else if(ModeController.isTime)
			{
				modegame.text+="THỜI GIAN";
			}
			else if(ModeController.isFossil)
			{
				modegame.text+="THU THẬP";
			}
		}
	}
	/// <summary>
	/// Uses whatever BubbleManager.currenttype holds at call time, so it must run after that value
	/// is set for the intended bubble.
	/// </summary>
	public void ThayDoiManhVo()
	{

		// Letter prefixes do not follow the case numbers in order: Color1 takes the r group,
		// Color2 the b group, Color3 the g group.
		switch(BubbleManager.currenttype)
		{
		case Bubble.Type.Color1:
			e1.mainTexture=r1;
			e2.mainTexture=r2;
			e3.mainTexture=r3;
			e4.mainTexture=r4;
			break;
		case Bubble.Type.Color2:
			e1.mainTexture=b1;
			e2.mainTexture=b2;
			e3.mainTexture=b3;
			e4.mainTexture=b4;
			break;
		case Bubble.Type.Color3:
			e1.mainTexture=g1;
			e2.mainTexture=g2;
			e3.mainTexture=g3;
			e4.mainTexture=g4;
			break;
		case Bubble.Type.Color4:
			e1.mainTexture=y1;
			e2.mainTexture=y2;
			e3.mainTexture=y3;
			e4.mainTexture=y4;
			break;
		case Bubble.Type.Color5:
			e1.mainTexture=v1;
			e2.mainTexture=v2;
			e3.mainTexture=v3;
			e4.mainTexture=v4;
			break;
		case Bubble.Type.Color6:
			e1.mainTexture=p1;
			e2.mainTexture=p2;
			e3.mainTexture=p3;
			e4.mainTexture=p4;
			break;
		case Bubble.Type.Color7:
			e1.mainTexture=gr1;
			e2.mainTexture=gr2;
			e3.mainTexture=gr3;
			e4.mainTexture=gr4;
			break;
		case Bubble.Type.Color8:
			e1.mainTexture=o1;
			e2.mainTexture=o2;
			e3.mainTexture=o3;
			e4.mainTexture=o4;
			break;
		case Bubble.Type.Color9:
			e1.mainTexture=bl1;
			e2.mainTexture=bl2;
			e3.mainTexture=bl3;
			e4.mainTexture=bl4;
			break;
		case Bubble.Type.Color10:
			e1.mainTexture=n1;
			e2.mainTexture=n2;
			e3.mainTexture=n3;
			e4.mainTexture=n4;
			break;
		case Bubble.Type.Color11:
			e1.mainTexture=a1;
			e2.mainTexture=a2;
			e3.mainTexture=a3;
			e4.mainTexture=a4;
			break;
		case Bubble.Type.Color12:
			e1.mainTexture=x1;
			e2.mainTexture=x2;
			e3.mainTexture=x3;
			e4.mainTexture=x4;
			break;
		case Bubble.Type.Color13:
			e1.mainTexture=m1;
			e2.mainTexture=m2;
			e3.mainTexture=m3;
			e4.mainTexture=m4;
			break;
		case Bubble.Type.Color14:
			e1.mainTexture=z1;
			e2.mainTexture=z2;
			e3.mainTexture=z3;
			e4.mainTexture=z4;
			break;
		case Bubble.Type.Color15:
			e1.mainTexture=q1;
			e2.mainTexture=q2;
			e3.mainTexture=q3;
			e4.mainTexture=q4;
			break;
		case Bubble.Type.Color16:
			e1.mainTexture=t1;
			e2.mainTexture=t2;
			e3.mainTexture=t3;
			e4.mainTexture=t4;
			break;
		// Any type other than Color1–Color16 falls back to the s group, so e1–e4 are always
		// assigned.
		default:
			e1.mainTexture=s1;
			e2.mainTexture=s2;
			e3.mainTexture=s3;
			e4.mainTexture=s4;
			break;
		}
	}
}
