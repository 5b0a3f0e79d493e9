/*
 * Moves the camera rig over the ground from raw horizontal and vertical input each LateUpdate,
 * with acceleration, a speed cap, drag when idle and a limit on distance from the world origin.
 */
using RenlaDex.Toolkit;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [SerializeField]
    private SmoothVector3 smoothVector;

    [SerializeField]
    private float distanceBeforeMovingCamera = 4f;

    private float sqrDistanceBeforeMovingCamera;

    [SerializeField]
    private float acceleration = 15f;

    [SerializeField]
    private float drag = 3f;

    [SerializeField]
    private float maxSpeed = 2f;

    [SerializeField]
    private float maxDistance = 3f;

    private Vector3 velocity = Vector3.zero;
    private Vector3 input = Vector3.zero;

    private Camera viewCamera;
    private static Plane xzPlane = new Plane(Vector3.up, Vector3.zero);

    private void Awake()
    {
        sqrDistanceBeforeMovingCamera = distanceBeforeMovingCamera * distanceBeforeMovingCamera;

        smoothVector.Target = transform.position;
        viewCamera = GetComponentInChildren<Camera>();
    }
    
    private void LateUpdate()
    {
        input.x = Input.GetAxisRaw("Horizontal");
        input.z = Input.GetAxisRaw("Vertical");

        if (input.sqrMagnitude > 0f)
        {
            velocity += acceleration * input * Time.deltaTime;
            velocity = Vector3.ClampMagnitude(velocity, maxSpeed);
        }
        else
        {
            // Drag removes a frame-scaled fraction; at drag 3 and 60 fps velocity keeps 95% per
            // frame.
            velocity *= 1f - drag * Time.deltaTime;
        }

        transform.position += velocity * Time.deltaTime;
        // Clamps the whole position vector, height included, to within maxDistance of the origin.
        transform.position = Vector3.ClampMagnitude(transform.position, maxDistance);
    }
}
