using UnityEngine;

/// <summary>
/// Throws the object at initialAngle degrees with initialVelocity and lets it fall with gravity.
/// Below lowerLimit it goes back to the pool and the effect is removed.
/// </summary>
public class FallEffect : MonoBehaviour {
	public float gravity;
	public float initialAngle;
	public float initialVelocity;
	public float lowerLimit;

	private Vector2 _velocity;

	void Start() {
		_velocity = new Vector2(Mathf.Cos(initialAngle * Mathf.Deg2Rad), Mathf.Sin(initialAngle * Mathf.Deg2Rad)) * initialVelocity;
	}

	void Update() {
		_velocity.y -= gravity * Time.deltaTime;
		transform.position += (Vector3)(_velocity * Time.deltaTime);
		if(transform.position.y < lowerLimit) {
			Destroy(this);
			gameObject.Recycle();
		}
	}

	/// <summary>
	/// A recycled egg must not go on falling when it is used again.
	/// </summary>
	void OnDisable() {
		Destroy(this);
	}
}
