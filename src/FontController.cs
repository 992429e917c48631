using UnityEngine;

/// <summary>
/// Picks the texts' language: English unless the device is set to Vietnamese.
/// </summary>
public class FontController : MonoBehaviour {
	public static bool english = Application.systemLanguage != SystemLanguage.Vietnamese;
}
