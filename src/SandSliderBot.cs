/// <summary>
/// The lower sand of the sand timer: the time gone.
/// </summary>
public class SandSliderBot : ProgressBar {
}
