/// <summary>
/// Animates a speaker while it talks.
/// </summary>
public interface ISpeechAnimator
{
}
