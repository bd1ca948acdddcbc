/*
 * Serializable pair of a ball colour and an integer weight.
 */
using System;

[Serializable]
public class SpawnBallColor
{
    public BallColor color;
    public int weight;
}
