/*
 * Draws an extra aim segment from the right side, shown only while the button is held,
 * BubbleManager._isBonus is set and line1.angle lies strictly between 10 and 170. Update places
 * this object at x = 220 with a height derived from the tangent of the aim angle, and chooses by
 * DrawLine flags between an arrow sized from aimX and a bar sized between DrawLine._point and
 * DrawLine._point1. Awake prepares the same hidden child plane as line1, in cyan.
 */
using UnityEngine;

public class line2 : MonoBehaviour {
	private GameObject plane;
	public GameObject aimX;
	float rad;

	void Awake ()
	{
		plane = new GameObject("Plane");
		plane.transform.parent = gameObject.transform;
		MeshFilter meshFilter = (MeshFilter) plane.AddComponent(typeof(MeshFilter));
		meshFilter.mesh = CreateMesh(1f, 0.2f);
		
		MeshRenderer renderer = (MeshRenderer) plane.AddComponent(typeof(MeshRenderer));
		renderer.material.shader = Shader.Find ("Particles/Additive");
		Texture2D myTexture2d = new Texture2D(1, 1);
		myTexture2d.SetPixel(0, 0, Color.cyan);
		myTexture2d.Apply();
		renderer.material.mainTexture = myTexture2d;
		renderer.material.color = Color.cyan;
		
		plane.GetComponent<MeshRenderer>().enabled= false;
	}
	
	void Update ()
	{
		if (Input.GetMouseButton (0) && BubbleManager._isBonus && line1.angle > 10f && line1.angle < 170f)
		{
			// Mirrors the aim across the vertical: aim 60 gives 120 degrees, so this segment heads
			// back the other way.
			transform.rotation = Quaternion.AngleAxis(180f-line1.angle, Vector3.forward);

			float length;
			if(DrawLine._isChange)
			{
				rad = line1.angle*Mathf.PI/180;
				// Height follows the tangent of the aim: at 45 degrees tan is 1, so y = 200 - 380
				// = -180.
				transform.position = new Vector3 ( 220f, 200f*Mathf.Tan(rad)-380f, -0.5f);

				// Aims past 90 hide this segment; line3 does the reverse below 90.
				if(line1.angle>90)
				{
					plane.GetComponent<MeshRenderer>().enabled = false;
				}
				else
				{
					plane.GetComponent<MeshRenderer>().enabled = true;
				}

				length = Vector3.Distance (aimX.transform.position, DrawLine._point);
				Destroy(plane.GetComponent<MeshFilter>().mesh);
				plane.GetComponent<MeshFilter>().mesh = CreateMesh(1f, 0.2f);

				// The two offsets stack: above 65 both apply, moving the segment 45 right and 45
				// up in total.
				if(line1.angle>60f)
				{
					transform.position += Vector3.right*20+Vector3.up*20;
				}

				if(line1.angle>65f)
				{
					transform.position += Vector3.right*25+Vector3.up*25;
				}

				if(line1.angle<45f)
				{
					plane.transform.localPosition = new Vector3(length*0.39f, 0f, 0f);
				}
				else
				{
					plane.transform.localPosition = new Vector3(length*0.36f, 0f, 0f);
				}

				plane.transform.localScale = new Vector3(length*0.45f, 100, 1);
			}
			else if(DrawLine._isChange3)
			{
				rad = line1.angle*Mathf.PI/180;
				transform.position = new Vector3 ( 220f, 200f*Mathf.Tan(rad)-380f, -0.5f);

				plane.GetComponent<MeshRenderer>().enabled = true;


				Destroy(plane.GetComponent<MeshFilter>().mesh);
				plane.GetComponent<MeshFilter>().mesh = CreateBarMesh(1f, 0.2f);

				// The bar spans DrawLine._point to _point1; offset 0.5 and scale 0.55 of that
				// length place it from -0.05 to 1.05 of it locally.
				length = Vector3.Distance (DrawLine._point, DrawLine._point1);
				plane.transform.localPosition = new Vector3(length*0.5f, 0f, 0f);
				plane.transform.localScale = new Vector3(length*0.55f, 100, 1);
			}
			else if(DrawLine._isChange2)
			{
				float angle1 = 180f-line1.angle;
				rad = angle1*Mathf.PI/180;
				// Uses the mirrored angle; for angle1 = 30, tan gives 230.9 and sin 50, so y =
				// 230.9 - 280 + 50 = 0.9 before the band correction of -10.
				transform.position = new Vector3 ( 220f, 400*Mathf.Tan(rad)-280+100*Mathf.Sin(rad), -0.5f);
				if(angle1<15f)
				{
					transform.position -= Vector3.up*55;
				}
				else if(angle1<25f)
				{
					transform.position-=Vector3.up*45f;
				}
				else if(angle1<30f)
				{

					transform.position-=Vector3.up*35f;
				}

				else if(angle1<35f)
				{
					transform.position-=Vector3.up*10f;
				}

				// These two checks stack after the chain above: at angle1 50 both add, 160 up and
				// 20 right.
				if(angle1>40)
				{
					transform.position += Vector3.up*50f;
					transform.position += Vector3.right*10f;
				}

				if(angle1>45)
				{
					transform.position += Vector3.up*110f;
					transform.position += Vector3.right*10f;
				}

				
				// Replaces the mirrored rotation set earlier, so in this case the segment points
				// along line1.angle itself.
				transform.eulerAngles = new Vector3 (0, 0, line1.angle);



				plane.GetComponent<MeshRenderer>().enabled = true;
				Destroy(plane.GetComponent<MeshFilter>().mesh);
				plane.GetComponent<MeshFilter>().mesh = CreateMesh(1f, 0.2f);
		
				length = Vector3.Distance (aimX.transform.position, DrawLine._point1);
				plane.transform.localPosition = new Vector3(length*0.36f, 0f, 0f);
				plane.transform.localScale = new Vector3(length*0.45f, 100, 1);
			}
			else
			{
				// No DrawLine flag set: hide both the segment and the marker.
				aimX.GetComponent<SpriteRenderer>().enabled = false;
				plane.GetComponent<MeshRenderer>().enabled = false;
			}
		}
		else
		{
			plane.GetComponent<MeshRenderer>().enabled=false;
			aimX.GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	/// <summary>
	/// Same arrow mesh as line1.CreateMesh.
	/// </summary>
	Mesh CreateMesh(float width, float height)
	{
		Mesh m = new Mesh();
		m.name = "ScriptedMesh";
		m.vertices = new Vector3[] {
			new Vector3(-width, -height, 0.01f),
			new Vector3(width, -height, 0.01f),
			new Vector3(width, -1.25f*height, 0.01f),
			new Vector3(width*1.25f, 0, 0.01f),
			new Vector3(width, 1.25f*height, 0.01f),
			new Vector3(width, height, 0.01f),
			new Vector3(-width, height, 0.01f)
		};
		m.uv = new Vector2[] {
			new Vector2 (0, 0),
			new Vector2 (0, 1),
			new Vector2(1, 1),
			new Vector2 (1, 1.25f),
			new Vector2 (1.25f, 0.5f),
			new Vector2 (1, -0.25f),
			new Vector2 (1, 0)
		};
		m.triangles = new int[] { 0, 1, 5, 2, 3, 4, 0, 5, 6 };
		m.RecalculateNormals();
		
		return m;
	}
	Mesh CreateBarMesh(float width, float height)
	{
		Mesh m = new Mesh();
		m.name = "ScriptedMesh1";
		m.vertices = new Vector3[] {
			new Vector3(-width, -height, 0.01f),
			new Vector3(width, -height, 0.01f),
			new Vector3(width, height, 0.01f),
			new Vector3(-width, height, 0.01f)
		};
		m.uv = new Vector2[] {
			new Vector2 (0, 0),
			new Vector2 (0, 1),
			new Vector2(1, 1),
			new Vector2 (1, 0)
		};
		m.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		m.RecalculateNormals();
		
		return m;
	}
}
