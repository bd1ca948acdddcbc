/*
 * Pairs a ball color with its sprite as a serializable inspector entry.
 */
using System;
using UnityEngine;

[Serializable]
public class BallColorSprite
{
    public BallColor color;
    public Sprite sprite;
}
