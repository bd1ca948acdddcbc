/*
 * Slides the object toward negative x at speed world units per second of unscaled time, so it
 * keeps moving while Time.timeScale is 0.
 */
using UnityEngine;

public class MoveForward : MonoBehaviour
{
    public Transform goTransform;
    public float speed = 1f;

    public Transform GoTransform
    {
        get 
        {
            if(goTransform == null)
            {
                goTransform = this.transform;
            }
            return goTransform;
        }
    }

	void Update()
	{
        GoTransform.position += Vector3.left * speed * Time.unscaledDeltaTime;
	}
}
