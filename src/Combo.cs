using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chain reaction of one tap. Each activated ball emits to its emission balls; every target is
/// handled once per combo, after the emitter's activation delay. Targets that end up activated
/// emit in turn.
/// </summary>
public class Combo
{
    public event Action<ComboItem> onComboItemActivated;

    public List<ComboItem> comboItems = new List<ComboItem>();

    public List<Ball> ActivatedBalls { get; private set; }

    /// <summary>
    /// Activated balls that count for the combo reward.
    /// </summary>
    public int BonusCombo
    {
        get
        {
            int count = 0;
            foreach (Ball ball in ActivatedBalls)
            {
                if (ball.bonusForCombo)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public int Score { get; private set; }

    /// <summary>
    /// True until every scheduled emission has been performed.
    /// </summary>
    public bool IsActive
    {
        get { return emissions.Count > 0; }
    }

    private class Emission
    {
        public Ball emitter;
        public Ball target;
        public int emissionNum;
        public float time;
    }

    private List<Emission> emissions = new List<Emission>();
    private List<Ball> handledBalls = new List<Ball>();
    private float time;
    private int comboNum;
    private int scoreMultiplier = 1;

    public Combo()
    {
        ActivatedBalls = new List<Ball>();
    }

    public void NewCombo(Ball first, int scoreMultiplier)
    {
        this.scoreMultiplier = scoreMultiplier;
        comboItems = new List<ComboItem>();
        ActivatedBalls = new List<Ball>();
        emissions.Clear();
        handledBalls.Clear();
        time = 0f;
        comboNum = 0;
        Score = 0;

        // The tapped ball handles itself first, so it is always the first combo item.
        Schedule(first, first, 0, 0f);
    }

    public void UpdateCombo(float deltaTime)
    {
        time += deltaTime;
        while (true)
        {
            Emission next = null;
            foreach (Emission e in emissions)
            {
                if (e.time <= time && (next == null || e.time < next.time))
                {
                    next = e;
                }
            }
            if (next == null)
            {
                break;
            }
            emissions.Remove(next);
            Perform(next);
        }
    }

    private void Schedule(Ball emitter, Ball target, int emissionNum, float startTime)
    {
        handledBalls.Add(target);
        emitter.ActivateEmissionBall(target);
        if (target.isActivated && !ActivatedBalls.Contains(target))
        {
            ActivatedBalls.Add(target);
        }

        Emission emission = new Emission();
        emission.emitter = emitter;
        emission.target = target;
        emission.emissionNum = emissionNum;
        // Read once per target: some balls lengthen the delay on every read.
        emission.time = startTime + emitter.ActivationDelay;
        emissions.Add(emission);
    }

    private void Perform(Emission emission)
    {
        Ball target = emission.target;
        if (target.isActivated)
        {
            comboNum++;
        }
        int score = target.GetScoreWithComboNum(comboNum) * scoreMultiplier;
        emission.emitter.PerformEmissionBall(target, emission.emissionNum, comboNum, scoreMultiplier);

        ComboItem item = new ComboItem(target, score);
        comboItems.Add(item);
        Score += score;
        if (onComboItemActivated != null)
        {
            onComboItemActivated(item);
        }

        if (target.isActivated)
        {
            foreach (Ball ball in target.GetEmissionBalls())
            {
                if (!handledBalls.Contains(ball))
                {
                    Schedule(target, ball, emission.emissionNum + 1, emission.time);
                }
            }
        }
    }
}
