/// <summary>
/// The kinds of body part that a MechBodyPart names in its PartType.
/// </summary>
public enum MechBodyPartType
{
	Head,
	Torso,
	Spine,
	LeftArm,
	RightArm,
	LeftLeg,
	RightLeg,
	PowerCrystal
}
