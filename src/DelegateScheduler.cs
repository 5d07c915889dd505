using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs each scheduled action once, in the first Update after its delay has passed in game time
/// (Time.time, so slow motion delays it too).
/// </summary>
public class DelegateScheduler : Singleton<DelegateScheduler>
{
	private List<Action> _actions = new List<Action>();
	private List<float> _times = new List<float>();

	public void Schedule(Action action, float delay)
	{
		_actions.Add(action);
		_times.Add(Time.time + delay);
	}

	private void Update()
	{
		List<Action> dueActions = new List<Action>();
		int i = 0;
		while (i < _actions.Count)
		{
			if (Time.time >= _times[i])
			{
				dueActions.Add(_actions[i]);
				_actions.RemoveAt(i);
				_times.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}

		// The due actions are taken out before any runs, so an action may schedule another.
		for (i = 0; i < dueActions.Count; i++)
		{
			dueActions[i]();
		}
	}
}
