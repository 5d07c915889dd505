/// <summary>
/// The speakers the speech data names (read with Enum.Parse).
/// </summary>
public enum SpeakerNames
{
	Commentator,
	Announcer,
	Ghost,
	Emperor,
	Robot
}
