/*
 * Plays a sound when this object touches anything tagged "Environment", using the clip array if
 * one was set and the single clip otherwise; with neither set it stays silent.
 */
using UnityEngine;

public class PlaySoundOnHitGround : MonoBehaviour
{
	private AudioClipDefinition _audioClip;
	private AudioClipDefinition[] _audioClips;
	
	private Vector3 _positionOfLastCollision;
	private bool _hasCollided;
	
	// ------------------------------------------------------------------------------------------
	// PUBLIC METHODS
	// ------------------------------------------------------------------------------------------
	public void SetClip(AudioClipDefinition audioClipToPlay)
	{
		_audioClip = audioClipToPlay;
	}
	
	public void SetClip(AudioClipDefinition[] audioClipsToPlay)
	{
		_audioClips = audioClipsToPlay;
	}
	
	// ------------------------------------------------------------------------------------------
	// PRIVATE METHODS
	// ------------------------------------------------------------------------------------------
	private void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == "Environment")
		{
			// ignore repeated contacts while the object has barely moved
			if (_hasCollided)
			{
				// The stored position updates even when the sound is skipped, so distance is
				// measured from the last contact: contacts at 0, 0.2 and 0.4 units along a slide
				// play only the first sound.
				if ((transform.position - _positionOfLastCollision).magnitude < 0.33f)
				{
					_positionOfLastCollision = transform.position;
					return;
				}
			}
			
			_positionOfLastCollision = transform.position;
			_hasCollided = true;
			
			if (_audioClips != null)
			{
				// Arrays take priority, so if both overloads were called only the array plays.
				Singleton<AudioManager>.Instance.PlayClipAtTransform(_audioClips, transform, 0, false);
			}
			else if (_audioClip != null)
			{
				Singleton<AudioManager>.Instance.PlayClipAtTransform(_audioClip, transform, 0, false);
			}
		}
	}
}
