/*
 * A crop ball that, once activated, activates only itself and turns the balls it reaches outside
 * cropRect into grey default balls that give no combo bonus. When it bangs, a default ball takes
 * its place: grey if the crop ball lies outside cropRect, and a random game color if it lies
 * inside. The game reference comes from the PerformGameChanges hooks, and until one of them has
 * run, replacing and spawning are skipped.
 */
using UnityEngine;

public class BallCrop : Ball
{
    public Rect cropRect;

    public float addActivationDelay = 0.005f;
    private int activationCount = 0;

	/// <summary>
	/// Each read raises the delay, so with the defaults the first read gives 0.055 and the second
	/// 0.06, and every read changes the value.
	/// </summary>
	public override float ActivationDelay {
		get {
            activationCount++;
            return base.ActivationDelay + addActivationDelay * activationCount;
		}
	}

    public override bool CheckEmission(Ball ball)
    {
        Vector2 point = new Vector2(ball.GoTransform.position.x, ball.GoTransform.position.y);
        // A ball is a target only when its x and y lie outside cropRect.
        return !cropRect.Contains(point);
    }

    public override void ActivateEmissionBall(Ball ball)
    {
        if (ball == this)
        {
            ball.Activate();
        }
    }

    public override void PerformEmissionBall(Ball ball, int emissionNum, int comboNum, int scoreMultiplier)
    {
        if (ball == this)
        {
            Bang(emissionNum, comboNum, scoreMultiplier);
        }
        else if (game != null)
        {
            Ball newBall = game.cupController.ReplaceBall(ball, game.ballPrefabs.GetPrefab(BallType.Default), BallColor.GreyForCrop);
            newBall.bonusForCombo = false;
        }
    }

    private Game game;

    protected override void Bang(int emissionNum, int comboNum, int scoreMultiplier)
    {
        base.Bang(emissionNum, comboNum, scoreMultiplier);
        if (game != null)
        {
            Vector2 point = new Vector2(GoTransform.position.x, GoTransform.position.y);
            Ball ball = game.cupController.SpawnBall(game.ballPrefabs.GetPrefab(BallType.Default), GoTransform.position, true);

            if (!cropRect.Contains(point))
            {
                ball.SetColor(BallColor.GreyForCrop);
                ball.bonusForCombo = false;
            }
            else
            {
                ball.SetColor(game.GameConfig.RandomColor);
            }
        }
    }

    public override int GetScoreWithComboNum(int comboNum)
    {
        return isActivated ? score : 0;
    }

    public override void SetColor(BallColor color) 
    {
        // no color changes permitted
    }

    public override void PerformGameChanges(Game game)
    {
        this.game = game;
    }

    public override void PerformGameChangesOnComboStart(Game game)
    {
        this.game = game;
    }

    public override void PerformGameChangesOnComboFinish(Game game)
    {
        this.game = game;
    }
}
