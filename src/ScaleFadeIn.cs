/*
 * Grows the object from zero to the scale it had on Awake over time seconds of scaled game time.
 * It then sets the exact scale and removes this component, leaving the GameObject in place.
 */
using UnityEngine;

public class ScaleFadeIn : MonoBehaviour
{
    public Transform goTransform;

    private Vector3 targetScale = Vector3.zero;

    public float time = 1.0f;
    private float timer;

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

    void Awake()
    {
        targetScale = GoTransform.localScale;
        GoTransform.localScale = Vector3.zero;
        timer = 0;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer < time)
        {
            // Example: with time 1, after 0.25 seconds the scale is a quarter of the target.
            GoTransform.localScale = Vector3.Lerp(Vector3.zero, targetScale, timer / time);
        }
        else
        {
            GoTransform.localScale = targetScale;

            Object.DestroyImmediate(this);
        }
    }
}
