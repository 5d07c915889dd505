/// <summary>
/// Level categories named in the level sheet's tag column.
/// </summary>
public enum LevelTags
{
	GarbageEscape
}
