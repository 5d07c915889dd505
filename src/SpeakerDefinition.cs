/*
 * Per-speaker settings edited in the inspector: voice name, subtitle colour (white unless set),
 * speech rate, audio source, mixer group and animator.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

[Serializable]
public class SpeakerDefinition
{
	public SpeakerNames SpeakerName;
	public string Voice;
	public Color SubtitleColor = Color.white;
	public int WordsPerMinute;
	public AudioSource AudioSource;
	public AudioMixerGroup MixerGroup;
	
	public ISpeechAnimator SpeechAnimator;
}
