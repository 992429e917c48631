// Simple shooter-aiming script
// Raycasts against walls by creating new reflection points

using UnityEngine;

public class DrawLine : MonoBehaviour
{
	/// <summary>
	/// Marker moved onto or beside the ball where the predicted path ends.
	/// </summary>
	public GameObject aimX;
	/// <summary>
	/// Index 0 is the line start, 1 is the first wall hit or far end, and 2 is the direction
	/// after a bounce (the far end when there is none). These are static and read by other scripts.
	/// </summary>
	static public Vector2[] waypoints = new Vector2[3];
	LineRenderer line;
	bool draw;
	/// <summary>
	/// Record which path the last aim took: _isChange after one bounce, _isChange2 for
	/// left-then-right wall, _isChange3 for right-then-left, all false when a ball is hit first.
	/// Hits on nothing relevant leave them unchanged from earlier frames.
	/// </summary>
	static public bool _isChange = false;
	static public bool _isChange2 = false;
	static public bool _isChange3 = false;
	/// <summary>
	/// _point is the first wall hit; _point1 is the second bounce point shifted inward, or the ball
	/// hit point in the right-wall path.
	/// </summary>
	static public Vector2 _point;
	static public Vector2 _point1;
	public float addAngle = 90;


	void Start ()
	{
		//we save a reference to the line renderer 
		line = GetComponent<LineRenderer> ();	
		// Until the first draw, the path points straight up 400 units.
		waypoints [0] = transform.position;
		waypoints [1] = transform.position + Vector3.up * 400;
	}

	void Update ()
	{
		// Places this object on a radius-50 arc centred at (0, -420), z -1. For angle 60 or 120
		// this gives x = 25 or -25 and y ≈ -376.7.
		if (line1.angle < 90) {
			float rad=line1.angle * Mathf.PI / 180;
			transform.position=new Vector3(50*Mathf.Cos(rad),50*Mathf.Sin(rad)-420,-1);
		} else {
			float rad=(180 - line1.angle) * Mathf.PI / 180;
			transform.position=new Vector3(-50*Mathf.Cos(rad),50*Mathf.Sin(rad)-420,-1);
		}
		// Drawing only starts inside the 10–170 degree window; because of the else-if, a release
		// in the same frame as the press is ignored.
		if (Input.GetMouseButtonDown(0)) {
			if(line1.angle>10 && line1.angle<170)
			{
				draw=true;
			}
		}

		//and when button is lifted we just disbale the drawing feature
		else if (Input.GetMouseButtonUp(0)) {
			draw = false;
		}
		//the actual drawing happens here
		if (draw&&!BubbleManager.paused) {
			Vector3 p = (Camera.main.ScreenToWorldPoint (Input.mousePosition) - Vector3.back * 800); 
			// Depth is flattened so the 2D vector maths below ignores z.
			p.z = 0;
			line.SetPosition (0, transform.position);
			waypoints [0] = transform.position;
			// First cast runs 800 units from the start toward the mouse.
			RaycastHit2D[] hits = Physics2D.LinecastAll (waypoints [0], waypoints [0] + ((Vector2)p - waypoints [0]).normalized * 800);
			foreach (RaycastHit2D hit in hits) {
				Vector2 hitPlace = hit.point;
				// Line point 1 is overwritten for each hit visited, so it ends at the hit where
				// the loop stops.
				line.SetPosition (1, hitPlace);
				// Reads waypoints[1] from the previous frame, since it is only reassigned after
				// this.
				addAngle = 180;
				if (waypoints [1].x < 0) {
					addAngle = 0;
				}

				// Wall bounces are only traced while BubbleManager._isBonus is set; otherwise
				// walls fall through to the last else.
				if (hit.collider.gameObject.layer == LayerMask.NameToLayer ("leftwall") && BubbleManager._isBonus) {
					_isChange = true;
					_isChange2 = false;
					_isChange3 = false;
					waypoints [1] = hitPlace;
					_point = hitPlace;


					float tempAngle = 0;
						// The angle between the line back to the start and straight down (left
						// side) or straight up (right side). Example: start (0,-400), hit (-300,0)
						// gives vector (300,-400) and about 36.87 degrees against down.
						tempAngle = Vector2.Angle (waypoints [0] - waypoints [1], hitPlace - Vector2.up * 8000 - hitPlace);
					if (waypoints [1].x > 0) {
						tempAngle = Vector2.Angle (waypoints [0] - waypoints [1], hitPlace - (hitPlace - Vector2.up * 8000));
					}
						// waypoints[2] is an 8000-long direction, not a point: up rotated
						// clockwise about -z. With addAngle 0 the example gives (4800, 6400), the
						// mirror of the incoming (-300, 400).
						waypoints [2] = Quaternion.AngleAxis (tempAngle + addAngle, Vector3.back) 
							* (hitPlace - (hitPlace - Vector2.up * 8000));

						// Second cast runs from the wall hit along the reflected direction.
						RaycastHit2D[] hits1 = Physics2D.LinecastAll (waypoints [1], waypoints [1] + waypoints [2]);

						foreach (RaycastHit2D hit1 in hits1) {
							if (hit1.collider.gameObject.layer == LayerMask.NameToLayer ("Ball")) {
							
								
								aimX.transform.position = hit1.collider.gameObject.transform.position;
								_isChange2 = false;
								_isChange3 = false;
								_isChange = true;
								aimX.GetComponent<SpriteRenderer> ().enabled = true;
								// Hit below the ball centre: shift 25 sideways toward the hit side
								// and 50 down. Otherwise shift 50 sideways toward the hit.
								if (hit1.point.y < aimX.transform.position.y) {
									if (hit1.point.x < aimX.transform.position.x) {
										aimX.transform.position -= 25 * Vector3.right;
									} else {
										aimX.transform.position += 25 * Vector3.right;
									}
									aimX.transform.position -= 50 * Vector3.up;
								} else {
									if (hit1.point.x < aimX.transform.position.x) {
										aimX.transform.position -= 50 * Vector3.right;
									} else {
										aimX.transform.position += 50 * Vector3.right;
									}
								}

								break;
							} else if (hit1.collider.gameObject.layer == LayerMask.NameToLayer ("rightwall")) {
								_isChange2 = true;
								_isChange = false;
								_isChange3 = false;
								// Second bounce point pulled 20 left of the right wall and 10
								// down, so the third cast does not start inside that wall.
								_point1 = hit1.point - Vector2.right * 20 - Vector2.up * 10;
								// Endpoint on the first wall's x, raised by twice the climb
								// between bounces, less 20. Example: first hit y 0 and _point1.y
								// 290 give y 560.
								Vector2 hit_point = _point + Vector2.up 
									* (_point1.y - hitPlace.y) * 2-Vector2.up*20;
								// Third cast follows the path after the second bounce.
								RaycastHit2D[] hits3 = Physics2D.LinecastAll (_point1, hit_point);

								foreach (RaycastHit2D hit3 in hits3) {
									if (hit3.collider.gameObject.layer == LayerMask.NameToLayer ("Ball")) {
										aimX.transform.position = hit3.collider.gameObject.transform.position;
										aimX.GetComponent<SpriteRenderer> ().enabled = true;
										if (hit3.point.y < aimX.transform.position.y) {
											if (hit3.point.x > aimX.transform.position.x) {
												aimX.transform.position += 25 * Vector3.right;
											} else {
												aimX.transform.position -= 25 * Vector3.right;
											}
											aimX.transform.position -= 50 * Vector3.up;
										} else {
											if (hit3.point.x > aimX.transform.position.x) {
												aimX.transform.position += 50 * Vector3.right;
											} else {
												aimX.transform.position -= 50 * Vector3.right;
											}
										}

										break;

									} else if (hit3.collider.gameObject.layer == LayerMask.NameToLayer ("leftwall")) {
										// Nothing was hit before the left wall, so the marker sits
										// 25 right and 25 below that wall point.
										aimX.transform.position = hit3.point;
										aimX.GetComponent<SpriteRenderer> ().enabled = true;
										aimX.transform.position += 25 * Vector3.right -  25 * Vector3.up;
										break;
									}
								}
								break;
							}
						}
					
					// Stops scanning further first-cast hits once a wall bounce has been traced.
					break;
				}else if (hit.collider.gameObject.layer == LayerMask.NameToLayer ("rightwall") && BubbleManager._isBonus) {
					_isChange = true;
					_isChange2 = false;
					_isChange3 = false;
					waypoints [1] = hitPlace;
					_point = hitPlace;
					float tempAngle = 0;
						tempAngle = Vector2.Angle (waypoints [0] - waypoints [1], hitPlace - Vector2.up * 8000 - hitPlace);
					if (waypoints [1].x > 0) {
						tempAngle = Vector2.Angle (waypoints [0] - waypoints [1], hitPlace - (hitPlace - Vector2.up * 8000));
					}
						waypoints [2] = Quaternion.AngleAxis (tempAngle + addAngle, Vector3.back) 
							* (hitPlace - (hitPlace - Vector2.up * 8000));
						
						RaycastHit2D[] hits1 = Physics2D.LinecastAll (waypoints [1], waypoints [1] + waypoints [2]);
						foreach (RaycastHit2D hit1 in hits1) {
							if (hit1.collider.gameObject.layer == LayerMask.NameToLayer ("Ball")) {
								_point1 = hit1.point;
								aimX.transform.position = hit1.collider.gameObject.transform.position;
								_isChange3 = false;
								_isChange2 = false;
								_isChange = true;
								aimX.GetComponent<SpriteRenderer> ().enabled = true;
								if (hit1.point.y < aimX.transform.position.y) {
									if (hit1.point.x < aimX.transform.position.x) {
										aimX.transform.position -= 25 * Vector3.right;
									} else {
										aimX.transform.position += 25 * Vector3.right;
									}
									aimX.transform.position -= 50 * Vector3.up;
								} else {
									if (hit1.point.x < aimX.transform.position.x) {
										aimX.transform.position -= 50 * Vector3.right;
									} else {
										aimX.transform.position += 50 * Vector3.right;
									}
								}

								break;
							} else if (hit1.collider.gameObject.layer == LayerMask.NameToLayer ("leftwall")) {
								
								_isChange3 = true;
								_isChange2 = false;
								_isChange = false;
								// Pulled 20 right of the left wall and 10 down before the third
								// cast.
								_point1 = hit1.point + Vector2.right *20- Vector2.up*10;
								Vector2 hit_point = _point + Vector2.up 
									* (_point1.y - hitPlace.y) * 2-Vector2.up*20;
								RaycastHit2D[] hits3 = Physics2D.LinecastAll (_point1, hit_point);

								foreach (RaycastHit2D hit3 in hits3) {
									if (hit3.collider.gameObject.layer == LayerMask.NameToLayer ("Ball")) {
										
										aimX.transform.position = hit3.collider.gameObject.transform.position;

										if (hit3.point.y < aimX.transform.position.y) {
											if (hit3.point.x > aimX.transform.position.x) {
												aimX.transform.position += 25 * Vector3.right;
											} else {
												aimX.transform.position -= 25 * Vector3.right;
											}
											aimX.transform.position -= 50 * Vector3.up;
										} else {
											if (hit3.point.x > aimX.transform.position.x) {
												aimX.transform.position += 50 * Vector3.right;
											} else {
												aimX.transform.position -= 50 * Vector3.right;
											}
										}

										break;

									} else if (hit3.collider.gameObject.layer == LayerMask.NameToLayer ("rightwall")) {
										aimX.transform.position = hit3.point;
										aimX.GetComponent<SpriteRenderer> ().enabled = true;
										// Marker sits 25 left and 25 below the right-wall point.
										aimX.transform.position -= 25 * Vector3.right + 25 * Vector3.up;
										break;
									}
								}
								break;
							}
						}
					break;
				} else if (hit.collider.gameObject.layer == LayerMask.NameToLayer ("Ball")) {
					_isChange = false;
					_isChange2 = false;
					_isChange3 = false;
					aimX.transform.position=hit.collider.gameObject.transform.position;
					if (aimX.transform.position.x > hit.point.x) {
						aimX.transform.position -= 25 * Vector3.right;
					} else {
						aimX.transform.position += 25 * Vector3.right;
					}
					aimX.transform.position -= Vector3.forward + 50 * Vector3.up;
					break;
				} else {
					// For any other collider, or a wall without bonus, both waypoints become the
					// far point 8000 along the aim and the loop goes on to the next hit.
					waypoints [1] = waypoints [0] + ((Vector2)p - waypoints [0]).normalized * 8000;
					waypoints [2] = waypoints [0] + ((Vector2)p - waypoints [0]).normalized * 8000;
				}
			}
		}
	}
}
