public enum SpeakerNames
{
}
