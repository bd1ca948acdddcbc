/*
 * Chains only to balls of its own type; SetColor swaps the sprite but keeps the stored ballColor.
 */
using UnityEngine;

public class BallChristmasLight : Ball
{
    public override bool CheckEmission(Ball ball)
    {
        return ball.ballType == ballType;
    }

    public override void SetColor(BallColor color)
    {
        spriteRenderer.sprite = config.GetSpriteByColor(color);
    }
}
