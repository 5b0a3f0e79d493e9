/*
 * Moves the object along its own forward axis at speed units per second. When observeRange is set
 * and the object is range or more from the world origin, it is removed instead and a BulletMissed
 * message is sent.
 */
using com.ootii.Messages;
using UnityEngine;

public class ForwardMover : MonoBehaviour
{
    [SerializeField] private float speed = 0.5f;
    [SerializeField] bool observeRange = false;
    [SerializeField] float range = 5.0f;
    private float sqrRange;
    private Transform cachedTransform;

    private void Awake()
    {
        cachedTransform = transform;
        // The range is squared once here so Update can compare squared lengths without a square
        // root.
        sqrRange = range * range;
    }

    void Update()
    {
        if (observeRange == true)
        {
            // position.sqrMagnitude is the squared length of the position vector, so this distance
            // is measured from the world origin.
            if (cachedTransform.position.sqrMagnitude >= sqrRange)
            {
                ObjectPoolController.Destroy(gameObject);
                MessageDispatcher.SendMessage(Messages.BulletMissed, 0.0f);
                return;
            }
        }

        
        cachedTransform.position += cachedTransform.forward * speed * Time.deltaTime;
    }
}
