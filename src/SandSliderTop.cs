/// <summary>
/// The upper sand of the sand timer: the time left.
/// </summary>
public class SandSliderTop : ProgressBar {
}
