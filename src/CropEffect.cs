/*
 * Plays a crop animation. It moves itself to its grandparent at world x 0 and y -2, drives four
 * lines apart (left, down, right and up), and destroys itself after two seconds.
 */
using UnityEngine;

public class CropEffect : MonoBehaviour
{
    public Transform lineRL;
    public Transform lineRD;
    public Transform lineLR;
    public Transform lineLU;
    public float lineSpeed;

    void Awake()
    {
        Transform goTransform = transform;
        goTransform.SetParent(goTransform.parent.parent);
        goTransform.position = Vector3.forward * goTransform.position.z + Vector3.down * 2f;
    }

    void Start()
    {
        Invoke("Remove", 2.0f);
    }

	void Update()
	{
        // Unscaled time keeps the lines moving while Time.timeScale is 0.
        float step = lineSpeed * Time.unscaledDeltaTime;
        lineRL.position += Vector3.left * step;
        lineRD.position += Vector3.down * step;
        lineLR.position += Vector3.right * step;
        lineLU.position += Vector3.up * step;
	}

    void Remove()
    {
        Destroy(this.gameObject);
    }
}
