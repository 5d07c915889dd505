/// <summary>
/// Settings of one tween, set in the inspector.
/// </summary>
[System.Serializable]
public class ITweenHash
{
    public float TimeToTravel;
}
