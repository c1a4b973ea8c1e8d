/*
 * Spins its object about its local up axis at 40 degrees per second.
 */
using UnityEngine;

public class trainRotation : MonoBehaviour {

	private float speed;

    void Start()
    {
        speed = 40;
    }

    void Update()
    {
        transform.Rotate(Vector3.up * speed * Time.deltaTime);
    }
}
