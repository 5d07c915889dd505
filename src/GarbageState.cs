/// <summary>
/// Robots gather only ReadyToCollect pieces; pieces sent to the garbage room are left alone.
/// </summary>
public enum GarbageState
{
	ReadyToCollect,
	InGarbageShute
}
