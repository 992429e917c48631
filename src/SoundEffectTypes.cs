/// <summary>
/// The sounds SoundEffects loads from Resources/MusicAndFx.
/// </summary>
public enum SoundEffectTypes {
	Amazonas,
	DestroyGroup,
	GameOver,
	Aooga,
	Lose,
	NewRootSolo,
	Lauch,
	Omniphilia,
	Rebound,
	Stick
}
