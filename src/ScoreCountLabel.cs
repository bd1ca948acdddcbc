/*
 * Shows a floating "+N" score label built from per-digit sprites. SetScore lays out the plus sign
 * and digits left to right, centers them, and scales the group up to double size for larger
 * scores. Update then moves the label upward and fades it out.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreCountLabel : MonoBehaviour
{
    private const int MAX_SCALE_SCORE = 500;
    private const float MAX_SCALE = 0.8f;

    public Color color;
    public Sprite plusSprite;

    public SpriteRenderer plusSpriteRendererCopy;

    public Sprite[] numbersSprites;

    public int testVal;
    public SpriteRenderer digitSpriteRenderersCopy;

    public Transform centerHelper;

    private float colorProgress;
    float labelsFlowUpSpeed = 0.5f;
    float labelsAlphaFadeOutSpeed = 1.0f;

    List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();

    public void SetScore(int score)
    {
        plusSpriteRendererCopy.color = color;
        spriteRenderers.Add(plusSpriteRendererCopy);
        Transform t = digitSpriteRenderersCopy.transform;

        int[] numbers = NumbersIn(score).ToArray();
        // NumbersIn returns a stack whose array form lists digits from least significant, so for
        // 305 it is [5, 0, 3]. Walking the array backward adds 3, 0, 5 left to right. The template
        // renderer is reused for the last digit, and the others are cloned beside it.
        for (int i = numbers.Length - 1; i > -1; i--)
        {
            SpriteRenderer renderer;
            if (i == 0)
            {
                renderer = digitSpriteRenderersCopy;
            }
            else
            {
                renderer = Instantiate(digitSpriteRenderersCopy, t.position, t.rotation, t.parent);
            }

            renderer.sprite = numbersSprites[numbers[i]];
            renderer.name = renderer.sprite.name;
            renderer.color = color;
            spriteRenderers.Add(renderer);
        }
        Centering();
        if (centerHelper != null)
        {
            // The scale is 1 plus the score's share of 500. A score of 250 gives 1.5, and any
            // score of 500 or more gives 2.
            centerHelper.localScale = (Mathf.Clamp(score, 0, MAX_SCALE_SCORE) / (float)MAX_SCALE_SCORE + 1) * Vector3.one;
        }
    }
    private void Centering()
    {
        float width = 0;
        foreach (var item in spriteRenderers)
        {
            Transform t = item.transform;
            // Each renderer is placed at the running width, which then advances by its sprite's
            // right bound. centerHelper is shifted back by half the total so the label is
            // centered.
            t.localPosition = new Vector3(width, t.localPosition.y, t.localPosition.z);
            width += item.sprite.bounds.max.x;
        }
        centerHelper.localPosition = new Vector3(-width / 2, centerHelper.localPosition.y, centerHelper.localPosition.z);
    }
    public Stack<int> NumbersIn(int value)
    {
        // Zero and the recursion's base case give an empty stack. A score of 0 therefore shows
        // only the plus sign, since the template digit is never added to the list.
        if (value == 0)
        {
            return new Stack<int>();
        }

        Stack<int> stack = NumbersIn(value / 10);
        stack.Push(value % 10);

        return stack;
    }

    [ContextMenu("Test val")]
    void TestVal()
    {
        SetScore(testVal);
    }

    void Update()
    {
        centerHelper.position += Time.deltaTime * labelsFlowUpSpeed * Vector3.up;
        // The label rises at 0.5 units per second, and its alpha falls from 1 to 0 over one
        // second, then stays clamped at 0.
        colorProgress = Mathf.Clamp01(labelsAlphaFadeOutSpeed * Time.deltaTime + colorProgress);
        color.a = 1 - colorProgress;
        foreach (var item in spriteRenderers)
        {
            item.color = color;
        }
    }
}
