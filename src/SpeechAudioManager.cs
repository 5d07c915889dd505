using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the speech of Resources/Speech.txt: tab-separated rows of name, variant, speaker and text,
/// one sentence a row; the rows of a name and variant are its sentences in order. A sentence lasts
/// its words at its speaker's WordsPerMinute. Commentary and announcer lines play one sentence at a
/// time, each shown in SubtitleLabel while subtitles are on.
/// </summary>
public class SpeechAudioManager : Singleton<SpeechAudioManager>
{
	public SpeakerDefinition[] Speakers;
	public Text SubtitleLabel;

	private class Sentence
	{
		public string Name;
		public string Variant;
		public SpeakerDefinition Speaker;
		public string Text;
	}

	private List<Sentence> _sentences;
	private List<Sentence> _queue = new List<Sentence>();
	private WorldAudioSource _currentSentenceSource;
	private Dictionary<string, int> _listenCounts;

	public void Initialize()
	{
		_sentences = new List<Sentence>();
		string[] lines = (Resources.Load("Speech") as TextAsset).text.Split(Environment.NewLine.ToCharArray());
		// Starts at 1 to skip the header row.
		for (int i = 1; i < lines.Length; i++)
		{
			if (lines[i].Trim().Length == 0)
			{
				continue;
			}
			string[] columns = lines[i].Split('\t');
			Sentence sentence = new Sentence();
			sentence.Name = columns[0];
			sentence.Variant = columns[1];
			SpeakerNames speakerName = (SpeakerNames)Enum.Parse(typeof(SpeakerNames), columns[2]);
			sentence.Speaker = Array.Find(Speakers, speaker => speaker.SpeakerName == speakerName);
			sentence.Text = columns[3];
			_sentences.Add(sentence);
		}

		_listenCounts = Singleton<DataRepository>.Instance.Load<Dictionary<string, int>>("SpeechListenCounts");
		if (_listenCounts == null)
		{
			_listenCounts = new Dictionary<string, int>();
		}
	}

	public bool IsAnyoneSpeaking()
	{
		return _currentSentenceSource != null;
	}

	/// <summary>
	/// Enemy speech: one line of the name, picked at random, played at the target without a
	/// subtitle. Callers count on a source for every speech name they use (EnemySpeaker), so an
	/// unknown name gives a source that ends at once.
	/// </summary>
	public WorldAudioSource PlayClipAtTransform(string speechName, Transform target, float delay)
	{
		List<Sentence> lines = _sentences.FindAll(sentence => sentence.Name == speechName);
		AudioClipDefinition clip = new AudioClipDefinition { Clip = new AudioClip { name = speechName } };
		if (lines.Count > 0)
		{
			clip = makeClip(lines[UnityEngine.Random.Range(0, lines.Count)]);
		}
		return Singleton<AudioManager>.Instance.PlayClipAtTransform(clip, target, delay, false);
	}

	/// <summary>
	/// Plays the sequence at once, cutting any speech in progress.
	/// </summary>
	public void PlaySequence(string sequenceName)
	{
		PlaySequence(sequenceName, true, 0f);
	}

	/// <summary>
	/// Plays the least heard variant of the sequence after the delay (game time) and counts the
	/// listen. With interrupt the speech in progress and any waiting are dropped; without it the
	/// sequence waits until they are over, so a round-end commentary does not cut the announcer.
	/// </summary>
	public void PlaySequence(string sequenceName, bool interrupt, float delay)
	{
		if (delay > 0f)
		{
			Singleton<DelegateScheduler>.Instance.Schedule(() => PlaySequence(sequenceName, interrupt, 0f), delay);
			return;
		}

		string variant = getLeastHeardVariant(sequenceName);
		if (variant == null)
		{
			return;
		}
		_listenCounts[sequenceName + variant] = getListenCount(sequenceName + variant) + 1;
		Singleton<DataRepository>.Instance.Save(_listenCounts, "SpeechListenCounts");

		if (interrupt)
		{
			_queue.Clear();
			if (_currentSentenceSource != null)
			{
				_currentSentenceSource.StopPlaying();
			}
		}
		queue(_sentences.FindAll(sentence => sentence.Name == sequenceName && sentence.Variant == variant));
	}

	/// <summary>
	/// A single announcer line, waiting for the speech in progress; its listens are not counted.
	/// </summary>
	public void PlayOneOffAudioClip(string clipName)
	{
		Sentence line = _sentences.Find(sentence => sentence.Name == clipName);
		if (line != null)
		{
			queue(new List<Sentence> { line });
		}
	}

	public bool HasSpeechWithNameVariant(string sequenceName)
	{
		return getLeastHeardVariant(sequenceName) != null;
	}

	public int GetMinListenCountOfSequence(string sequenceName)
	{
		return getListenCount(sequenceName + getLeastHeardVariant(sequenceName));
	}

	private int getListenCount(string key)
	{
		int count;
		_listenCounts.TryGetValue(key, out count);
		return count;
	}

	/// <summary>
	/// Null when the name has no speech; on a tie the first variant in the data.
	/// </summary>
	private string getLeastHeardVariant(string sequenceName)
	{
		string leastHeard = null;
		foreach (Sentence sentence in _sentences)
		{
			if (sentence.Name == sequenceName && (leastHeard == null || getListenCount(sequenceName + sentence.Variant) < getListenCount(sequenceName + leastHeard)))
			{
				leastHeard = sentence.Variant;
			}
		}
		return leastHeard;
	}

	private void queue(List<Sentence> sentences)
	{
		_queue.AddRange(sentences);
		if (_currentSentenceSource == null && _queue.Count > 0)
		{
			playNextSentence();
		}
	}

	private void playNextSentence()
	{
		Sentence sentence = _queue[0];
		_queue.RemoveAt(0);
		_currentSentenceSource = Singleton<AudioManager>.Instance.PlayClipGlobal(makeClip(sentence));
		_currentSentenceSource.SetDoneCallback(onSentenceDone);
		if (Singleton<SettingsManager>.Instance.ShouldShowSubtitles())
		{
			SubtitleLabel.text = sentence.Text;
			SubtitleLabel.color = sentence.Speaker.SubtitleColor;
		}
	}

	private void onSentenceDone()
	{
		_currentSentenceSource = null;
		SubtitleLabel.text = "";
		if (_queue.Count > 0)
		{
			playNextSentence();
		}
	}

	private AudioClipDefinition makeClip(Sentence sentence)
	{
		AudioClipDefinition clip = new AudioClipDefinition();
		clip.Clip = new AudioClip { name = sentence.Text, length = sentence.Text.Split(' ').Length * 60f / sentence.Speaker.WordsPerMinute };
		clip.MixerGroup = sentence.Speaker.MixerGroup;
		return clip;
	}
}
