/*
 * Asset listing ball prefabs by type. GetPrefab scans the list in order and returns the prefab of
 * the first entry with that type, or null when no entry has it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Maps each ball type to its prefab.
/// </summary>
public class BallPrefabsConfig : ScriptableObject
{
    public List<BallTypePrefab> prefabs;

    public Ball GetPrefab(BallType ballType)
    {
        foreach (BallTypePrefab item in prefabs)
        {
            if (item.ballType == ballType)
            {
                return item.prefab;
            }
        }
        return null;
    }
}

[Serializable]
public class BallTypePrefab
{
    public BallType ballType;
    public Ball prefab;
}
