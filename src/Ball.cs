/*
 * Base ball in the cup. It decides which nearby balls it chains to, what it scores and which
 * effects it shows, and subclasses override these hooks. After Activate, GetEmissionBalls gathers
 * the overlapping balls that pass CheckEmission, and ActivateEmissionBall and PerformEmissionBall
 * then act on each of them. Bang hides the sprite and shows a destroy effect that carries the
 * combo score. The PerformGameChanges hooks are empty here.
 */
using System.Collections.Generic;

using UnityEngine;

public class Ball : MonoBehaviour
{
    public Transform goTransform;
    public SpriteRenderer spriteRenderer;

    public BallType ballType;
    public BallColor ballColor;
    public GameSpritesConfig config;

    protected bool inactive;

    public float radius = 1.0f;

    public bool touchable = true;
    public int score = 1;
    public float activationDelay = 0.05f;
    public bool bonusForCombo = true;

    /// <summary>
    /// Caches the Transform on first read; an assigned goTransform is used as is.
    /// </summary>
    public Transform GoTransform
    {
        get
        {
            if (goTransform == null)
            {
                goTransform = this.transform;
            }
            return goTransform;
        }
    }

    /// <summary>
    /// Only Activate sets this, and nothing in this class clears it; while it is false,
    /// GetEmissionBalls returns an empty list and the score is 0.
    /// </summary>
    public bool isActivated { get; private set; }

    public virtual float ActivationDelay {
        get { return activationDelay; }
    }

    public bool IsTouchable
    {
        get { return touchable && !inactive; }
    }
    public virtual GameObject spawnEffect
    {
        get
        {
            return null;
        }
    }
    
    public virtual GameObject destroyEffect
    {
        get
        {
            // Loaded from Resources on every read; a missing asset gives null, and
            // ShowDestroyEffect then does nothing.
            return Resources.Load("Effects/" + ballType.ToString() + "/Destroy/" + ballColor.ToString(), typeof(GameObject)) as GameObject;
        }
    }
    
    public virtual GameObject replaceEffect
    {
        get
        {
            return null;
        }
    }

    public virtual bool CheckEmission(Ball ball)
    {
        // A target matches when it has this ball's color or is an AnyColor ball.
        return (ball.ballColor == ballColor
                 || ball.ballColor == BallColor.AnyColor);
    }

    public virtual void Activate()
    {
        isActivated = true;
    }

    public void Remove()
    {
        GameObject.Destroy(this.gameObject);
    }

    public virtual void SetColor(BallColor color)
    {
        ballColor = color;
        if(config != null)
        {
            spriteRenderer.sprite = config.GetSpriteByColor(ballColor);
        }
    }

    public virtual List<Ball> GetEmissionBalls()
    {
        List<Ball> balls = new List<Ball>();

        if (isActivated)
        {
            // The circle is centred on this ball, so if the ball has a Collider2D it is among the
            // hits and, matching its own color, ends up in the result.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(GoTransform.position, radius);

            foreach (Collider2D col in colliders)
            {
                Ball b = col.GetComponent<Ball>();
                if (b != null && CheckEmission(b))
                {
                    balls.Add(b);
                }
            }
        }
        
        return balls;
    }

    public virtual void ActivateEmissionBall(Ball ball)
    {
        ball.Activate();
    }
    
    public virtual void PerformEmissionBall(Ball ball, int emissionNum, int comboNum, int scoreMultiplier)
    {
        ball.Bang(emissionNum, comboNum, scoreMultiplier);
    }

    public virtual void PerformGameChanges(Game game) { }
    public virtual void PerformGameChangesOnComboStart(Game game) { }
    public virtual void PerformGameChangesOnComboFinish(Game game) { }

    protected virtual void Bang(int emissionNum, int comboNum, int scoreMultiplier)
    {
        spriteRenderer.enabled = false;
        
        ShowDestroyEffect(emissionNum, GetScoreWithComboNum(comboNum) * scoreMultiplier);
    }

    /// <summary>
    /// Example: score 1 at combo 3 gives 3; Bang multiplies that by scoreMultiplier, so a
    /// multiplier of 2 passes 6 to the crack effect.
    /// </summary>
    public virtual int GetScoreWithComboNum(int comboNum)
    {
        return isActivated ? score * comboNum : 0;
}

    public void ShowSpawnEffect()
    {
        GameObject effect = spawnEffect;
        if (effect != null)
        {
            GameObject effectInstance = Instantiate(effect, GoTransform.position, Quaternion.identity);
            // Parenting the effect to the ball's parent rather than to the ball lets it outlive
            // the ball.
            effectInstance.transform.parent = GoTransform.parent;
        }
    }
    
    public void ShowDestroyEffect(int pitchIndex, int currentScore)
    {
        GameObject effect = destroyEffect;
        if (effect != null)
        {
            GameObject effectInstance = Instantiate(effect, GoTransform.position, Quaternion.identity);
            effectInstance.transform.parent = GoTransform.parent;

            BallCrackEffect crackEffect = effectInstance.GetComponentInChildren<BallCrackEffect>();
            if (crackEffect != null)
            {
                crackEffect.Setup(currentScore);
            }

            AudioSource sound = effectInstance.GetComponent<AudioSource>();
            if (sound != null)
            {
                // Each emission step adds 0.05 to the pitch, so pitchIndex 4 plays 0.2 above the
                // prefab's pitch.
                sound.pitch += 0.05f * pitchIndex;
            }
        }
    }

	public virtual void HideAndInactive(bool flag)
	{
        inactive = flag;
	}
}
