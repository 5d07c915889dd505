/*
 * Builds the audio objects under the given parent through Make, so each is configured while
 * inactive and then activated. AudioLibrary's clip fields are filled by reflection with named,
 * silent clips. The speech manager is wired to a subtitle Text and five speaker definitions. The
 * Text is made before SpeechAudioManager so that the setup lambda can capture it.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    /// <summary>
    /// The audio managers: a clip library of silent placeholders, the speakers, the subtitle label.
    /// </summary>
    static void buildAudio(Transform parent)
    {
        Make<AudioLibrary>("AudioLibrary", library =>
        {
            foreach (FieldInfo field in typeof(AudioLibrary).GetFields())
            {
                // A name ending in "Music" gets 60 seconds, one starting with "Round" gets 2, and
                // any other gets 1. Because the Music test comes first, a name that both starts
                // with Round and ends with Music gets 60.
                float length = field.Name.EndsWith("Music") ? 60f : field.Name.StartsWith("Round") ? 2f : 1f;
                // Fields of any other type are left as they are.
                if (field.FieldType == typeof(AudioClipDefinition))
                {
                    field.SetValue(library, clip(field.Name, length));
                }
                else if (field.FieldType == typeof(AudioClipDefinition[]))
                {
                    // An array field gets two clips, both with the field's name and the same
                    // length.
                    field.SetValue(library, new[] { clip(field.Name, length), clip(field.Name, length) });
                }
            }
        }, parent);
        Make<AudioManager>("AudioManager", null, parent);
        Text subtitles = Make<Text>("Subtitles", null, parent);
        Make<SpeechAudioManager>("SpeechAudioManager", manager =>
        {
            manager.SubtitleLabel = subtitles;
            manager.Speakers = new[]
            {
                speaker(SpeakerNames.Commentator, new Color(1f, 1f, 0.6f), 180),
                speaker(SpeakerNames.Announcer, Color.white, 150),
                speaker(SpeakerNames.Ghost, new Color(0.6f, 0.9f, 1f), 150),
                speaker(SpeakerNames.Emperor, new Color(1f, 0.4f, 0.4f), 150),
                speaker(SpeakerNames.Robot, new Color(0.7f, 0.7f, 0.7f), 200),
            };
        }, parent);
        Make<EnemySpeechManager>("EnemySpeechManager", null, parent);
        Make<ReturnToElevatorManager>("ReturnToElevatorManager", manager => manager.WaitBeforeSpeech = 20f, parent);

        // Local, so that the names cannot clash with the rest of the scene code.
        AudioClipDefinition clip(string name, float length)
        {
            // Only the name and length are set.
            return new AudioClipDefinition { Clip = new AudioClip { name = name, length = length } };
        }

        SpeakerDefinition speaker(SpeakerNames name, Color color, int wordsPerMinute)
        {
            return new SpeakerDefinition { SpeakerName = name, SubtitleColor = color, WordsPerMinute = wordsPerMinute };
        }
    }
}
