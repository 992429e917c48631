/*
 * Mirrors line2 on the left side: under the same button, bonus and 10 to 170 angle conditions,
 * Update places this object at x = -220 with a height from a tangent of the aim angle and sizes
 * its child plane from aimX or between DrawLine._point and DrawLine._point1. The DrawLine cases
 * are swapped relative to line2, with _isChange2 drawing the bar here and _isChange3 the arrow.
 */
using UnityEngine;

public class line3 : MonoBehaviour {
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
			// Same mirrored heading as line2.
			transform.rotation = Quaternion.AngleAxis(180f-line1.angle, Vector3.forward);

			float length;
			if(DrawLine._isChange)
			{
				// Uses the mirrored angle: aim 135 gives rad for 45, tan 1, so y = 200 - 400 =
				// -200.
				rad = (180f-line1.angle) * Mathf.PI/180;
				transform.position = new Vector3 (-220f, 200*Mathf.Tan(rad)-400, -0.5f);
				
				// Hidden below 90, the reverse of line2, which hides above 90.
				if(line1.angle<90)
				{
					plane.GetComponent<MeshRenderer>().enabled = false;
				}
				else
				{
					plane.GetComponent<MeshRenderer>().enabled = true;
				}
				
				// Both offsets stack: below 120 the total is 45 left and 25 up.
				if(line1.angle<140f)
				{
					transform.position -= Vector3.right*20;
					transform.position += Vector3.up*10;
				}
				if(line1.angle<120f)
				{
					transform.position -= Vector3.right*25;
					transform.position += Vector3.up*15;
				}
				// Arrow length is the distance from aimX to DrawLine._point, drawn with the 0.39
				// offset and 0.45 scale.
				length = Vector3.Distance (aimX.transform.position, DrawLine._point);
				Destroy(plane.GetComponent<MeshFilter>().mesh);
				plane.GetComponent<MeshFilter>().mesh = CreateMesh(1f, 0.2f);
				plane.transform.localPosition = new Vector3(length*0.39f, 0f, 0f);
				plane.transform.localScale = new Vector3(length*0.45f, 100, 1);
			}
			else if(DrawLine._isChange3)
			{
				// Uses the unmirrored angle; at 30 degrees tan gives 230.9 and sin 25, so y =
				// 230.9 - 300 + 25 = -44.1, which the under-35 band then moves 40 left and 40 up.
				rad = line1.angle*Mathf.PI/180;
				transform.position = new Vector3 (-220f, 400*Mathf.Tan(rad)-300+50f*Mathf.Sin(rad), -0.5f);
				// Overrides the mirrored rotation set above, so this arrow points along
				// line1.angle.
				transform.eulerAngles = new Vector3 (0, 0, line1.angle);
				
				plane.GetComponent<MeshRenderer>().enabled = true;
				Destroy(plane.GetComponent<MeshFilter>().mesh);
				plane.GetComponent<MeshFilter>().mesh = CreateMesh(1f, 0.2f);
				length = Vector3.Distance (aimX.transform.position, DrawLine._point1);
				plane.transform.localPosition = new Vector3(length*0.36f, 0f, 0f);
				plane.transform.localScale = new Vector3(length*0.45f, 100, 1);

				// Only the first matching band applies, each nudging the segment by fixed amounts;
				// angles of 43 and above get the largest shift, 30 left and 140 up.
				if(line1.angle<12.5f)
				{
					transform.position -= Vector3.up*40;
				}
				else if(line1.angle<15f)
				{
					transform.position -= Vector3.up*30;
				}
				else if(line1.angle<25f)
				{
					transform.position -= Vector3.right*20;
				}
				else if(line1.angle<30f)
				{
					transform.position -= Vector3.right*20;
					transform.position += Vector3.up*20;
				}
				else if(line1.angle<35f)
				{
					transform.position -= Vector3.right*40;
					transform.position += Vector3.up*40;
				}
				else if(line1.angle<40f)
				{
					transform.position -= Vector3.right*40;
					transform.position += Vector3.up*70;
				}
				else if(line1.angle<43f)
				{
					transform.position -= Vector3.right*40;
					transform.position += Vector3.up*100;
				}
				else
				{
					transform.position -= Vector3.right*30;
					transform.position += Vector3.up*140;
				}
			}
			else if(DrawLine._isChange2)
			{

				rad = (180f-line1.angle) * Mathf.PI/180;
				transform.position = new Vector3 ( -220f, 200*Mathf.Tan(rad)-400, -0.5f);
				
				plane.GetComponent<MeshRenderer>().enabled = true;
				Destroy(plane.GetComponent<MeshFilter>().mesh);
				plane.GetComponent<MeshFilter>().mesh = CreateBarMesh(1f, 0.2f);
				// Bar from DrawLine._point to _point1: offset 0.5 and scale 0.55 of that length
				// span -0.05 to 1.05 of it locally.
				length = Vector3.Distance (DrawLine._point, DrawLine._point1);
				plane.transform.localPosition = new Vector3(length*0.5f, 0f, 0f);
				plane.transform.localScale = new Vector3(length*0.55f, 100, 1);
			}
			else
			{
				// No DrawLine flag: hide the segment and the marker.
				plane.GetComponent<MeshRenderer>().enabled = false;
				aimX.GetComponent<SpriteRenderer>().enabled = false;
			}

		}
		else
		{
			aimX.GetComponent<SpriteRenderer>().enabled = false;
			plane.GetComponent<MeshRenderer>().enabled=false;
		}
	}
	
	/// <summary>
	/// Same arrow mesh as line1 and line2.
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
