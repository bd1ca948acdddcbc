/*
 * A dislike ball never chains to other balls; instead, after a combo ends, one dislike ball may
 * spread by turning a neighbour into a new dislike ball. PerformGameChanges sets
 * disableOnThisCombo on every dislike ball and combo start clears it, and only balls whose flag is
 * still clear at combo finish are candidates. It scores a flat score and ignores color changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallDislike : Ball
{
    protected bool disableOnThisCombo = true;

    public override GameObject replaceEffect
    {
        get
        {
            return Resources.Load("Effects/" + ballType.ToString() + "/Replace/" + ballColor.ToString(), typeof(GameObject)) as GameObject;
        }
    }

    public override bool CheckEmission(Ball ball)
    {
        // this ball cann't activate other balls
        return false;
    }

    public override List<Ball> GetEmissionBalls()
    {
        List<Ball> balls = new List<Ball>();
        
        // base method doesn't delete Dislike balls
        
        return balls;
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
        foreach(Ball b in game.cupController.balls)
        {
            if (b.ballType == BallType.Dislike)
            {
                BallDislike bd = b as BallDislike;
                bd.disableOnThisCombo = true;
            }
        }
    }

    public override void PerformGameChangesOnComboStart(Game game)
    {
        foreach(Ball b in game.cupController.balls)
        {
            if (b.ballType == BallType.Dislike)
            {
                BallDislike bd = b as BallDislike;
                bd.disableOnThisCombo = false;
            }
        }
    }

    public override void PerformGameChangesOnComboFinish(Game game)
    {
        if (game.Progress.IsCompleted)
        {
            return;
        }

        List<BallDislike> possibleDislikeBalls = new List<BallDislike>();
        foreach(Ball b in game.cupController.balls)
        {
            if (b.ballType == BallType.Dislike)
            {
                BallDislike bd = b as BallDislike;
                if (!bd.disableOnThisCombo)
                {
                    possibleDislikeBalls.Add(bd);
                }
            }
        }
        
        if (possibleDislikeBalls.Count > 0)
        {
            // Random.Range with ints excludes the upper bound, so with 3 candidates the index is
            // 0, 1 or 2.
            int i = Random.Range(0, possibleDislikeBalls.Count);
            BallDislike ball = possibleDislikeBalls[i];

            List<Ball> balls = new List<Ball>();
            // The search uses this instance's radius around the chosen ball, and activated,
            // dislike and stone balls are left out.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(ball.GoTransform.position, radius);
            
            foreach (Collider2D col in colliders)
            {
                Ball b = col.GetComponent<Ball>();
                if (b != null && !b.isActivated && (b.ballType != BallType.Dislike && b.ballType != BallType.StoneLight && b.ballType != BallType.StoneMedium && b.ballType != BallType.StoneHard))
                {
                    balls.Add(b);
                }
            }

            // Setting every flag before replacing means any further finish call before the next
            // combo start finds no candidates, so at most one ball spreads per combo.
            PerformGameChanges(game);
            foreach(Ball b in balls)
            {
                game.cupController.ReplaceBall(b, game.ballPrefabs.GetPrefab(BallType.Dislike), BallColor.AnyColor);
                // Only the first neighbour, in the physics query's order, is replaced.
                break; // replace only one ball
            }
        }

    }
}
