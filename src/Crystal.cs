/*
 * A pooled pickup that is launched with a random impulse when it starts, sends CrystalCollected
 * and returns to the pool when pressed, or returns to the pool by itself after 3.5 seconds.
 */
using System.Collections;
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.EventSystems;

public class Crystal : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private CrystalType crystalType;

    [SerializeField]
    private float force = 10f;

    [SerializeField]
    private float energyValue = 10f;

    private Transform child;
    private Rigidbody cachedRigidbody;

    public CrystalType CrystalType
    {
        get { return crystalType; }
    }

    public Transform Child
    {
        get
        {
            if (child == null)
            {
                child = transform.GetChild(0);
            }

            return child;
        }
    }

    public float EnergyValue
    {
        get
        {
            // Energy follows the first child's local X scale, reaching full energyValue at 0.2 and
            // above; a scale of 0.1 gives half.
            return Mathf.Lerp(0, energyValue, Mathf.InverseLerp(0, .2f, Child.localScale.x));
        }
    }

    public Rigidbody Rigidbody
    {
        get
        {
            if (cachedRigidbody == null)
            {
                cachedRigidbody = GetComponent<Rigidbody>();
            }

            return cachedRigidbody;
        }
    }
    
    public void OnPointerDown(PointerEventData eventData)
    {
        // Stops the pending timed return started in Start before the object goes back to the pool
        // here.
        StopAllCoroutines();

        MessageDispatcher.SendMessage(this, Messages.CrystalCollected, null, 0);

        AudioController.Play("Powerup");

        ObjectPoolController.Destroy(gameObject);
    }

    private void Awake()
    {
        Rigidbody.angularVelocity = Vector3.zero;
        Rigidbody.velocity = Vector3.zero;
    }

    private IEnumerator Start()
    {
        // Mostly upward impulse, pulled toward the origin in proportion to position, plus random
        // jitter, all scaled by force.
        Rigidbody.AddForce((Vector3.up + -this.transform.position * .04f + Random.insideUnitSphere * .25f) * force, ForceMode.Impulse);
        Rigidbody.AddRelativeTorque(Random.insideUnitCircle * 5f, ForceMode.Impulse);

        yield return new WaitForSeconds(3.5f);

        ObjectPoolController.Destroy(this.gameObject);
    }
}
