/// <summary>
/// Shows the bow's controls for a while, once the bow has been bought.
/// </summary>
public class TutorialOverlayBow : TutorialOverlay
{
}
