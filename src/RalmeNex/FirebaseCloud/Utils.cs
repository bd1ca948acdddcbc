/*
 * Combines two level records into one, keeping the higher score, the higher rating and every
 * attempt key from both.
 */
using UnityEngine;

namespace RalmeNex.FirebaseCloud
{
    public class Utils
    {
        public static LevelData MergeLevelData(LevelData first, LevelData second)
        {
            // If either input is null, the other is returned unchanged, so two nulls give null.
            if (first == null)
            {
                return second;
            }
            if (second == null)
            {
                return first;
            }
            LevelData mergedData = new LevelData();
            mergedData.highscores = Mathf.Max(first.highscores, second.highscores);
            mergedData.rating = Mathf.Max(first.rating, second.rating);
            foreach (var item in first.Attempts) mergedData.Attempts[item.Key] = item.Value;
            // Keys already copied from first are skipped, so first wins on clashes: {a:3} with
            // {a:5,b:2} gives {a:3,b:2}.
            foreach (string itemKey in second.Attempts.Keys)
            {
                if (!mergedData.Attempts.ContainsKey(itemKey))
                {
                    mergedData.Attempts.Add(itemKey, second.Attempts[itemKey]);
                }
            }
            return mergedData;
        }
    }
}
