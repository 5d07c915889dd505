using UnityEngine;

/// <summary>
/// Used by the FirstPersonMover to reduce the coupling between Animator parameters and C# variables.
/// </summary>
public class IdleAnimationThing : StateMachineBehaviour
{
	private FirstPersonMover _owner;
	private int _idleLayerHash;
}
