using System;
using UnityEngine;

/// <summary>
/// A sound playing in the world, on its own GameObject beside an AudioSource. It follows its
/// target, if any, and removes itself when the clip has ended or is stopped.
/// </summary>
public class WorldAudioSource : MonoBehaviour
{
	private AudioSource _audioSource;
	private Transform _target;
	private float _startTime;
	private bool _hasStarted;
	private Action _doneCallback;

	/// <summary>
	/// The clip starts after the delay, in real time as the engine's audio does.
	/// </summary>
	public void Play(Transform target, float delay)
	{
		_audioSource = GetComponent<AudioSource>();
		_target = target;
		_startTime = Time.unscaledTime + delay;
	}

	/// <summary>
	/// Also calls the done callback, so a caller waiting for the end always hears of it.
	/// </summary>
	public void StopPlaying()
	{
		_audioSource.Stop();
		Destroy(gameObject);
		Action callback = _doneCallback;
		_doneCallback = null;
		if (callback != null)
		{
			callback();
		}
	}

	public void SetDoneCallback(Action callback)
	{
		_doneCallback = callback;
	}

	private void Update()
	{
		if (_target != null)
		{
			transform.position = _target.position;
		}
		if (!_hasStarted && Time.unscaledTime >= _startTime)
		{
			_hasStarted = true;
			_audioSource.Play();
		}
		if (_hasStarted && !_audioSource.isPlaying)
		{
			StopPlaying();
		}
	}
}
