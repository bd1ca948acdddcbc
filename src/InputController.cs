/*
 * Turns a mouse press, or a touch reported as mouse button 0, into a ball tap. It collects 2D
 * colliders within touchRadius of the pressed point and raises onBallTouched for the nearest ball,
 * if that ball is touchable.
 */
using System;
using UnityEngine;

public class InputController : MonoBehaviour
{
    public event Action<Ball> onBallTouched;

    public float touchRadius = 0.4f;

    private void Update()
    {
        CheckInput();
    }

    private void CheckInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // For this 2D picking, only the ray origin's x and y are used as the world point.
            var worldPoint = new Vector2(ray.origin.x, ray.origin.y);
            var colliders = Physics2D.OverlapCircleAll(worldPoint, touchRadius);

            Ball touchedBall = null;
            float minDistance = Mathf.Infinity;

            foreach (var collider in colliders)
            {
                var ball = collider.GetComponent<Ball>();
                if (ball != null)
                {
                    // Distance is measured from the ray origin, including depth, and compared
                    // squared to avoid a square root.
                    var currentDistance = (ball.transform.position - ray.origin).sqrMagnitude;
                    if (currentDistance < minDistance)
                    {
                        minDistance = currentDistance;
                        touchedBall = ball;
                    }
                }
            }

            // Only the nearest ball is checked for touchability. If it is not touchable, nothing
            // fires, even when another touchable ball lies within the radius.
            if (touchedBall != null && touchedBall.IsTouchable)
            {
                if (onBallTouched != null) onBallTouched(touchedBall);
            }
        }
    }

}
