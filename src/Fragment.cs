/*
 * Places and skins one sprite object once, when Unity first runs its Start, using the static level
 * number kept by BubbleManager. Each level from 0 to 44 maps to one hard-coded set of values: the
 * sprite at the same index in the sprites array, a local position with z fixed at -1, and a local
 * scale. Any other level number matches no case, so the object keeps the sprite, position and
 * scale it already had.
 */
using UnityEngine;

/// <summary>
/// Needs a SpriteRenderer on the same GameObject, because every case fetches one with GetComponent
/// and then assigns its sprite.
/// </summary>
public class Fragment : MonoBehaviour
{
/// <summary>
/// Indexed directly by the level number, so level n needs sprites.Length greater than n; level 44
/// needs at least 45 entries, and a shorter array throws IndexOutOfRangeException.
/// </summary>
public Sprite[] sprites;

	/// <summary>
	/// Start runs once, before the first Update, so the layout reflects levelnumber at that moment;
	/// later changes to BubbleManager.levelnumber do not move the object again.
	/// </summary>
	void Start () {
	// With no default branch, negative numbers and numbers above 44 leave the transform untouched.
	switch (BubbleManager.levelnumber)
		{
		case 0:
					// Unlike the other cases, case 0 sets the position before the sprite; the
					// result is the same, but if sprites is empty this case has already moved the
					// object when the access throws.
					transform.localPosition = new Vector3(-80,60,-1);
					transform.GetComponent<SpriteRenderer>().sprite = sprites[0];
					// Position and scale are local, so they are relative to the parent; (2,2,1)
					// doubles the sprite in x and y and leaves z alone.
					transform.localScale = new Vector3(2,2,1);
					break;

		case 1:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[1];
					transform.localPosition = new Vector3(50,65,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 2:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[2];
					transform.localPosition = new Vector3(-86,-71,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 3:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[3];
					transform.localPosition = new Vector3(130,29,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 4:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[4];
					transform.localPosition = new Vector3(-135,31,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 5:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[5];
					transform.localPosition = new Vector3(-27,99,-1);
					// Level 5 scales x by 2.4 against y's 2, so the sprite is 20 percent wider
					// than in the uniform cases.
					transform.localScale = new Vector3(2.4f,2,1);
				break;

		case 6:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[6];
					transform.localPosition = new Vector3(84,119,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 7:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[7];
					transform.localPosition = new Vector3(-19,191,-1);
					// Level 7 widens x to 2.2, 10 percent beyond the common 2.
					transform.localScale = new Vector3(2.2f,2,1);
				break;

		case 8:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[8];
					transform.localPosition = new Vector3(17,0,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 9:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[9];
					transform.localPosition = new Vector3(52,257,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 10:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[10];
					transform.localPosition = new Vector3(-215,-18,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 11:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[11];
					transform.localPosition = new Vector3(86,58,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 12:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[12];
					transform.localPosition = new Vector3(-176,186,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 13:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[13];
					transform.localPosition = new Vector3(-120,50,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 14:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[14];
					transform.localPosition = new Vector3(92,43,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 15:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[15];
					transform.localPosition = new Vector3(-102,188,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 16:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[16];
					transform.localPosition = new Vector3(134,114,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 17:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[17];
					transform.localPosition = new Vector3(-69,-20,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 18:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[18];
					transform.localPosition = new Vector3(-102,243,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 19:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[19];
					transform.localPosition = new Vector3(-98,118,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 20:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[20];
					transform.localPosition = new Vector3(36,-21,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 21:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[21];
					transform.localPosition = new Vector3(27,220,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 22:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[22];
					transform.localPosition = new Vector3(-206,8,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 23:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[23];
					transform.localPosition = new Vector3(130,18,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 24:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[24];
					transform.localPosition = new Vector3(-36,218,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 25:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[25];
					transform.localPosition = new Vector3(225,27,-1);
					// Here both axes shrink to 1.5, three quarters of the common scale of 2.
					transform.localScale = new Vector3(1.5f,1.5f,1);
				break;

		case 26:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[26];
					transform.localPosition = new Vector3(-190,145,-1);
					transform.localScale = new Vector3(1.9f,1.9f,1);
				break;

		case 27:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[27];
					transform.localPosition = new Vector3(120,228,-1);
					// Level 27 keeps x at 2 but cuts y to 1.8; levels 28, 30, 31, 35 and 36 also
					// use y values of 1.8 or 1.9.
					transform.localScale = new Vector3(2,1.8f,1);
				break;

		case 28:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[28];
					transform.localPosition = new Vector3(-81,238,-1);
					transform.localScale = new Vector3(2,1.9f,1);
				break;

		case 29:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[29];
					transform.localPosition = new Vector3(-86,-28,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 30:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[30];
					transform.localPosition = new Vector3(-79,220,-1);
					transform.localScale = new Vector3(2,1.9f,1);
				break;

		case 31:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[31];
					transform.localPosition = new Vector3(-252,157,-1);
					transform.localScale = new Vector3(2,1.8f,1);
				break;

		case 32:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[32];
					transform.localPosition = new Vector3(17,21,-1);
					// 2f and 2 give the same float, so level 32 uses the common (2,2,1) scale.
					transform.localScale = new Vector3(2f,2,1);
				break;

		case 33:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[33];
					transform.localPosition = new Vector3(-33,223,-1);
					// Level 33 narrows x to 1.7 while y stays 2; level 37 likewise narrows x, to
					// 1.8.
					transform.localScale = new Vector3(1.7f,2,1);
				break;

		case 34:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[34];
					transform.localPosition = new Vector3(130,34,-1);
					transform.localScale = new Vector3(1.8f,1.8f,1);
				break;

		case 35:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[35];
					transform.localPosition = new Vector3(-346,22,-1);
					transform.localScale = new Vector3(2,1.8f,1);
				break;

		case 36:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[36];
					transform.localPosition = new Vector3(71,266,-1);
					transform.localScale = new Vector3(2,1.8f,1);
				break;

		case 37:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[37];
					transform.localPosition = new Vector3(-14,-112,-1);
					transform.localScale = new Vector3(1.8f,2,1);
				break;

		case 38:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[38];
					transform.localPosition = new Vector3(-231,92,-1);
					transform.localScale = new Vector3(2,2,1);
				break;

		case 39:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[39];
					transform.localPosition = new Vector3(-156,191,-1);
					// Level 39 has the smallest scale in the table, 1.4 on both axes.
					transform.localScale = new Vector3(1.4f,1.4f,1);
				break;

		case 40:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[40];
					transform.localPosition = new Vector3(-289,0,-1);
					transform.localScale = new Vector3(1.5f,1.5f,1);
				break;
			case 41:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[41];
					transform.localPosition = new Vector3(210,-28,-1);
					transform.localScale = new Vector3(1.5f,1.7f,1);
				break;

		case 42:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[42];
					// Level 42 has the largest x position in the table, 392; the most negative is
					// -346 at level 35.
					transform.localPosition = new Vector3(392,26,-1);
					transform.localScale = new Vector3(1.9f,1.9f,1);
				break;

		case 43:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[43];
					transform.localPosition = new Vector3(-64,273,-1);
					transform.localScale = new Vector3(1.9f,1.9f,1);
				break;

		case 44:
					transform.GetComponent<SpriteRenderer>().sprite = sprites[44];
					// The f suffixes do not change the values; the int literals in other cases
					// convert to the same floats.
					transform.localPosition = new Vector3(-200f,20f,-1f);
					transform.localScale = new Vector3(1.5f,1.5f,1);
				break;
		}
}
	}
