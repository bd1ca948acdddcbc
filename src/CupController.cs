using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the balls of the cup. Dropped balls settle into the lowest free place of a hexagonal
/// grid whose spacing equals the ball diameter, so neighbouring balls touch.
/// </summary>
public class CupController : MonoBehaviour
{
    public List<Ball> balls = new List<Ball>();

    public int columns = 7;
    public float spacing = 0.9f;
    /// <summary>
    /// Centre of the first ball place of the bottom row, relative to the cup.
    /// </summary>
    public Vector3 bottomLeft = new Vector3(-2.7f, -3.5f, 0f);

    private int spawnedCount;
    private List<Ball> finishRewardBalls;
    private Game game;

    private Game Game
    {
        get
        {
            if (game == null)
            {
                game = GetComponent<Game>();
            }
            return game;
        }
    }

    /// <summary>
    /// Waiting balls to fire in the finish phase: balls of the level's steps-bonus type, and reward
    /// balls (combo reward types). Once play has stopped, only the rewards that were waiting when
    /// it stopped count; rewards won by the finish combos stay, so the phase comes to an end.
    /// </summary>
    public List<Ball> BonusBalls
    {
        get
        {
            if (Game.Progress.IsPlaying)
            {
                finishRewardBalls = null;
            }
            else if (finishRewardBalls == null)
            {
                finishRewardBalls = balls.FindAll(ball => IsRewardType(ball.ballType));
            }
            List<Ball> bonusBalls = new List<Ball>();
            foreach (Ball ball in balls)
            {
                if (ball.isActivated)
                {
                    continue;
                }
                if (ball.ballType == Game.GameConfig.stepsBonusBallType
                    || (IsRewardType(ball.ballType) && (finishRewardBalls == null || finishRewardBalls.Contains(ball))))
                {
                    bonusBalls.Add(ball);
                }
            }
            return bonusBalls;
        }
    }

    public int BallsCount
    {
        get { return balls.Count; }
    }

    public bool IsAnyTouchableBall
    {
        get
        {
            foreach (Ball ball in balls)
            {
                if (ball.IsTouchable)
                {
                    return true;
                }
            }
            return false;
        }
    }

    private bool IsBonusType(BallType ballType)
    {
        return ballType == Game.GameConfig.stepsBonusBallType || IsRewardType(ballType);
    }

    private bool IsRewardType(BallType ballType)
    {
        foreach (ComboReward reward in Game.GameConfig.comboRewards)
        {
            if (reward.ballType == ballType)
            {
                return true;
            }
        }
        return false;
    }

    public void AddBall(Ball prefab, BallColor color)
    {
        AddBall(prefab, color, FreePlace(null));
    }

    public void AddBall(Ball prefab, BallColor color, float positionOffset)
    {
        AddBall(prefab, color, FreePlace(positionOffset));
    }

    public void AddBall(Ball prefab, BallColor color, Vector3 position)
    {
        Ball ball = SpawnBall(prefab, position, true);
        ball.SetColor(color);
    }

    public Ball SpawnBall(Ball prefab, Vector3 position, bool showEffect)
    {
        Ball ball = Instantiate(prefab, position, Quaternion.identity, transform);
        spawnedCount++;
        ball.name = prefab.name + "_" + spawnedCount;
        balls.Add(ball);
        if (showEffect)
        {
            ball.ShowSpawnEffect();
        }
        return ball;
    }

    /// <summary>
    /// The new ball takes the old one's place, also in the balls list.
    /// </summary>
    public Ball ReplaceBall(Ball old, Ball prefab, BallColor color)
    {
        Vector3 position = old.GoTransform.position;
        int index = balls.IndexOf(old);
        Ball ball = SpawnBall(prefab, position, false);
        if (index >= 0)
        {
            // SpawnBall appended it.
            balls.RemoveAt(balls.Count - 1);
            balls[index] = ball;
        }
        ball.SetColor(color);

        GameObject effect = ball.replaceEffect;
        if (effect != null)
        {
            GameObject effectInstance = Instantiate(effect, position, Quaternion.identity);
            effectInstance.transform.parent = transform;
        }
        old.Remove();
        return ball;
    }

    /// <summary>
    /// Replaces a random waiting ball that is not of a bonus type, keeping its colour.
    /// </summary>
    public void ReplaceRandomBall(Ball prefab)
    {
        List<Ball> candidates = new List<Ball>();
        foreach (Ball ball in balls)
        {
            if (!ball.isActivated && !IsBonusType(ball.ballType))
            {
                candidates.Add(ball);
            }
        }
        if (candidates.Count > 0)
        {
            Ball old = candidates[Random.Range(0, candidates.Count)];
            ReplaceBall(old, prefab, old.ballColor);
        }
        else
        {
            AddBall(prefab, Game.GameConfig.RandomColor);
        }
    }

    public void RemoveBalls(List<Ball> removedBalls)
    {
        foreach (Ball ball in removedBalls)
        {
            balls.Remove(ball);
            ball.Remove();
        }
    }

    /// <summary>
    /// The lowest row with a free place; a random free place of that row, or with an offset the
    /// free place nearest to it within one place.
    /// </summary>
    private Vector3 FreePlace(float? positionOffset)
    {
        float rowHeight = spacing * 0.8660254f;
        float targetX = positionOffset.HasValue ? transform.position.x + positionOffset.Value : 0f;
        int rows = balls.Count / (columns - 1) + 2;
        for (int row = 0; row < rows; row++)
        {
            List<Vector3> free = new List<Vector3>();
            int count = row % 2 == 0 ? columns : columns - 1;
            float shift = row % 2 == 0 ? 0f : spacing * 0.5f;
            for (int column = 0; column < count; column++)
            {
                Vector3 place = transform.position + bottomLeft + new Vector3(shift + column * spacing, row * rowHeight, 0f);
                if (IsFree(place))
                {
                    if (!positionOffset.HasValue || Mathf.Abs(place.x - targetX) <= spacing)
                    {
                        free.Add(place);
                    }
                }
            }
            if (free.Count == 0)
            {
                continue;
            }
            if (!positionOffset.HasValue)
            {
                return free[Random.Range(0, free.Count)];
            }
            Vector3 nearest = free[0];
            foreach (Vector3 place in free)
            {
                if (Mathf.Abs(place.x - targetX) < Mathf.Abs(nearest.x - targetX))
                {
                    nearest = place;
                }
            }
            return nearest;
        }
        return FreePlace(null);
    }

    private bool IsFree(Vector3 place)
    {
        foreach (Ball ball in balls)
        {
            Vector3 delta = ball.GoTransform.position - place;
            if (delta.x * delta.x + delta.y * delta.y < spacing * spacing * 0.25f)
            {
                return false;
            }
        }
        return true;
    }
}
