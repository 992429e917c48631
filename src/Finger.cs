/// <summary>
/// A touch position in screen pixels.
/// </summary>
public class Finger {
	public float x;
	public float y;
}
