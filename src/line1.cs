/*
 * Draws the aim line: Awake builds a hidden child plane with an arrow mesh and a red 1x1 texture,
 * and Update, while the left button is held below world y 280 and BubbleManager is not paused,
 * turns this object toward the pointer and stretches the plane. The aim angle goes into the static
 * angle field, which line2 and line3 read. Under BubbleManager._isBonus the line turns cyan and
 * takes its length from DrawLine._point or aimX.
 */
using UnityEngine;

public class line1 : MonoBehaviour {

	private GameObject plane;
	public GameObject aimX;
	private Vector3 convertPos;
	/// <summary>
	/// Degrees from Atan2, -180 to 180, with 90 pointing straight up on screen; keeps the last aim
	/// after release.
	/// </summary>
	public static float angle;
	bool canAim;

	void Awake ()
	{
		plane = new GameObject("Plane");
		plane.transform.parent = gameObject.transform;
		MeshFilter meshFilter = (MeshFilter) plane.AddComponent(typeof(MeshFilter));
		meshFilter.mesh = CreateMesh(1f, 0.2f);

		MeshRenderer renderer = plane.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
		renderer.material.shader = Shader.Find ("Particles/Additive");
		Texture2D myTexture2d = new Texture2D(1, 1);
		myTexture2d.SetPixel(0, 0, Color.red);
		myTexture2d.Apply();
		renderer.material.mainTexture = myTexture2d;
		renderer.material.color = Color.red;

		plane.GetComponent<MeshRenderer>().enabled= false;
	}
	void Update ()
	{
		if (Input.GetMouseButton (0))
		{
			// Refreshed only while the button is down, so the test below sees the latest pressed
			// position.
			convertPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}

		if (BubbleManager.paused) {
			canAim = false;
		} else {
			canAim = true;
		}

		if (Input.GetMouseButton (0) && convertPos.y < 280f && canAim)
		{
			plane.GetComponent<MeshRenderer>().enabled= true;
			Vector3 positionOnScreen = Camera.main.WorldToScreenPoint(transform.position);
			Vector3 mouseOnScreen = Input.mousePosition - positionOnScreen;
			angle = Mathf.Atan2(mouseOnScreen.y, mouseOnScreen.x) * Mathf.Rad2Deg;
			
			transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

			Vector3 tempPos = new Vector3(Input.mousePosition.x,
			                              Input.mousePosition.y,
			                              9.0f);
			tempPos = Camera.main.ScreenToWorldPoint(tempPos);
			Vector3 vector = tempPos - transform.position;
			// The mesh spans -1 to 1 on x, so scale and offset both equal to L put its tail at the
			// pivot; L here is only the vertical world distance to the pointer.
			plane.transform.localPosition = new Vector3(vector.y, 0f, 0f);
			plane.transform.localScale = new Vector3(vector.y, 100, 1);

			if(BubbleManager._isBonus)
			{
				aimX.GetComponent<SpriteRenderer>().enabled = true;
				float length;

				// Length is the distance to DrawLine._point plus padding chosen by angle; for
				// example a distance of 200 at angle 90 falls in the under-111 band, giving 305.
				if(DrawLine._isChange)
				{
					// The old mesh is destroyed before each per-frame replacement so meshes do not
					// accumulate.
					Destroy(plane.GetComponent<MeshFilter>().mesh);
					plane.GetComponent<MeshFilter>().mesh = CreateBarMesh(1f, 0.2f);
					length = Vector3.Distance (DrawLine._point, transform.position);

					if(angle<40)
					{
						length += 40;
					}
					else if(angle<55)
					{
						length += 55;
					}
					else if(angle<64)
					{
						length += 70;
					}
					else if(angle<111)
					{
						length += 105;
					}
					else if(angle<119)
					{
						length += 75;
					}
					else
					{
						length += 50;
					}
				}
				else if(DrawLine._isChange2 || DrawLine._isChange3)
				{
					length = Vector3.Distance (DrawLine._point, transform.position);
					if(angle>126f || angle<54)
					{
						length += 40;
					}
					Destroy(plane.GetComponent<MeshFilter>().mesh);
					plane.GetComponent<MeshFilter>().mesh = CreateBarMesh(1f, 0.2f);

				}
				else
				{
					length = Vector3.Distance (aimX.transform.position, transform.position);
					Destroy(plane.GetComponent<MeshFilter>().mesh);
					plane.GetComponent<MeshFilter>().mesh = CreateMesh(1f, 0.2f);
				}

				// Factor 0.45 on both makes the line run from the pivot to 0.9 of length: 305
				// gives 0 to 274.5.
				plane.transform.localPosition = new Vector3(length*0.45f, 0f, 0f);
				plane.transform.localScale = new Vector3 (length*0.45f, 100, 1);

				// A new 1x1 texture is made every frame while the bonus is held; the last one is released.
				Texture2D myTexture2d = new Texture2D(1, 1);
				myTexture2d.SetPixel(0, 0, Color.cyan);
				myTexture2d.Apply();
				Destroy(plane.GetComponent<MeshRenderer>().material.mainTexture);
				plane.GetComponent<MeshRenderer>().material.mainTexture = myTexture2d;

				// Near-horizontal aims hide the marker, matching the 10 and 170 limits line2 and
				// line3 use.
				if (angle <10 || angle > 170)
				{
					aimX.GetComponent<SpriteRenderer>().enabled = false;
				}
				
			}
			else
			{
				Destroy(plane.GetComponent<MeshFilter>().mesh);
				plane.GetComponent<MeshFilter>().mesh = CreateMesh(1f, 0.2f);
				Texture2D myTexture2d = new Texture2D(1, 1);
				myTexture2d.SetPixel(0, 0, Color.red);
				myTexture2d.Apply();
				Destroy(plane.GetComponent<MeshRenderer>().material.mainTexture);
				plane.GetComponent<MeshRenderer>().material.mainTexture = myTexture2d;
			}
		}
		else
		{
			plane.GetComponent<MeshRenderer>().enabled=false;
			aimX.GetComponent<SpriteRenderer>().enabled = false;
		}
	}
	/// <summary>
	/// Builds an arrow: triangles 0-1-5 and 0-5-6 form a rectangle from -width to width and -height
	/// to height, and triangle 2-3-4 adds a head whose tip sits at 1.25 times width.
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
	/// <summary>
	/// Plain two-triangle rectangle with no head.
	/// </summary>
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
