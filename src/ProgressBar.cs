using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a fraction from 0 to 1 on the Slider of its object.
/// </summary>
public class ProgressBar : MonoBehaviour {
	public void UpdateDisplay(float fraction) {
		GetComponent<Slider>().value = Mathf.Clamp01(fraction);
	}

	public void SetActive(bool value) {
		gameObject.SetActive(value);
	}
}
