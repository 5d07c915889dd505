/*
 * Holds the game's sound assets as AudioClipDefinition values, each pairing a clip with the mixer
 * group it plays through. AudioLibrary is reached through Singleton<AudioLibrary>.Instance and
 * only stores data: music, sword, bow and arrow, footstep, round, enemy, level and upgrade sounds.
 * Array fields hold several clips for one sound and are passed on whole, as PlaySoundOnHitGround
 * does through its array overload of SetClip.
 */
using UnityEngine;
using System;
using UnityEngine.Audio;

/// <summary>
/// Serializable so Unity shows and saves it inline in the inspector, including inside
/// AudioLibrary's arrays.
/// </summary>
[Serializable]
public class AudioClipDefinition
{
	public AudioClip Clip;
	public AudioMixerGroup MixerGroup;
}

public class AudioLibrary : Singleton<AudioLibrary>
{
	/// <summary>
	/// Nothing in this class fills these fields; their contents come only from what is assigned in
	/// the inspector.
	/// </summary>
	public AudioClipDefinition[] CombatMusic;
	public AudioClipDefinition[] VictoryMusic;
    public AudioClipDefinition[] UpgradeRoomMusic;
    public AudioClipDefinition EmperorSpeechMusic;
	public AudioClipDefinition EmperorSpeechEndRiser;
	public AudioClipDefinition GhostSpeechMusic;
	
	public AudioClipDefinition[] BeginSwordSwings;
	public AudioClipDefinition[] SwordSwingsVertical;
	public AudioClipDefinition SwordSwingHorizontal;
	public AudioClipDefinition SwordSwingAirCleave;
	public AudioClipDefinition[] SwordImpacts;
	public AudioClipDefinition[] SwordBlocks;

	public AudioClipDefinition SwordHitGround;
	public AudioClipDefinition[] BodyPartsHitGround;

	public AudioClipDefinition JumpUp;
	
	public AudioClipDefinition[] ArrowFlyBy;
	public AudioClipDefinition BowDraw;
	public AudioClipDefinition BowRelease;
	public AudioClipDefinition[] ArrowImpactCut;
	public AudioClipDefinition[] ArrowImpactGround;
	public AudioClipDefinition[] ArrowHitSword;

	public AudioClipDefinition[] Footstep;
	public AudioClipDefinition[] FootstepMetal;
	public AudioClipDefinition[] FootstepRobot;

	public AudioClipDefinition RoundStart;
	public AudioClipDefinition RoundVictory;
	public AudioClipDefinition RoundDefeat;

	//Enemy Effects
	public AudioClipDefinition[] MortarProjectileLand;
	public AudioClipDefinition[] MortarExplosion;
	public AudioClipDefinition[] MortarFire;
	public AudioClipDefinition[] MortarWalkerExplosion;

	//levels
	public AudioClipDefinition LiftTravel;
	public AudioClipDefinition LiftArrived;
	public AudioClipDefinition LiftStarted;
	public AudioClipDefinition ForcefieldHum;
	public AudioClipDefinition ForcefieldRepulse;
	public AudioClipDefinition ForcefieldOverload;
	public AudioClipDefinition GarbageHelicopterLoop;

	public AudioClipDefinition EmperorLand;
	public AudioClipDefinition SpiderLand;
	public AudioClipDefinition GhostWin1HumansEscapedSound;

	public AudioClipDefinition ActivateClone;

	public AudioClipDefinition[] Welding;
	public AudioClipDefinition PushEnergy;
	public AudioClipDefinition CloneDroneRiser;
	public AudioClipDefinition CloneDroneIntro;

	//Upgrade
	public AudioClipDefinition[] UpgradeButtonClicked;
}
