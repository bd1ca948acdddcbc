using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Voice lines praising a combo by how much level progress it added.
/// </summary>
public class ScoreVoicesConfig : ScriptableObject
{
    public List<ScoreVoice> voices;

    /// <summary>
    /// The voice with the highest threshold the rise reaches; null below every threshold.
    /// </summary>
    public AudioClip GetVoiceByLevelProgressRate(float delta)
    {
        ScoreVoice best = null;
        foreach (ScoreVoice voice in voices)
        {
            if (delta >= voice.minLevelProgressRate && (best == null || voice.minLevelProgressRate > best.minLevelProgressRate))
            {
                best = voice;
            }
        }
        return best != null ? best.voice : null;
    }
}

[Serializable]
public class ScoreVoice
{
    public float minLevelProgressRate;
    public AudioClip voice;
}
