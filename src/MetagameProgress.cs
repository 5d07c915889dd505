/// <summary>
/// Story stages in story order: they are compared with >=, parsed by name from the level sheet and
/// saved in JSON.
/// </summary>
public enum MetagameProgress
{
	P0_None = 0,
	P1_EmperorArrived
}
