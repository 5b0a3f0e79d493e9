using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float speed = 45f;

    /// <summary>
    /// Spins the object about its local Z axis at speed degrees per second.
    /// </summary>
    private void Update()
    {
        transform.Rotate(Vector3.forward * speed * Time.deltaTime);
    }
}
