/*
 * An enemy that loses health to bullet triggers and dies when health runs out, when extraction
 * succeeds, or when it explodes near the origin on meeting something just ahead. While enabled it
 * listens for messages; game over halts its mover and animation. Crystal drops follow a schedule
 * shared by every enemy.
 */
using RenlaDex.Toolkit;
using com.ootii.Messages;
using UnityEngine;

public class Enemy : MonoBehaviour, IExplodable
{
    [SerializeField]
    private float health = 3f;

    [SerializeField]
    private float selfDestructRange = 2f;
    private float sqrSelfDestructRange;

    [SerializeField]
    private GameObject crystalPrefab;

    [SerializeField]
    private GameObject upgradeCrystalPrefab;

    [SerializeField]
    private GameObject explosionPrefab;

    [SerializeField]
    private GameObject deathParticles;
    
    [SerializeField]
    private Collider _collider;

    public LayerMask checkAheadLayerMask;

    private ForwardMover forwardMover;
    public ForwardMover ForwardMover
    {
        get
        {
            if (forwardMover == null)
            {
                forwardMover = GetComponent<ForwardMover>();
            }

            return forwardMover;
        }
    }
    private float currentHealth;
    
    /// <summary>
    /// Static, so the crystal drop schedule is counted across all enemies, not per enemy.
    /// </summary>
    private static int spawnCount = 0;
    private static int countBeforeSpawn = 1;
    private static bool dropUpgradeCrystal = false;
    private void Awake()
    {
        _collider.enabled = true;

        sqrSelfDestructRange = selfDestructRange * selfDestructRange;
        currentHealth = health;
    }

    private void OnTriggerEnter(Collider collider)
    {
        Bullet bullet = collider.GetComponent<Bullet>();
        if (bullet)
        {
            AudioController.Play("Hit_Hurt");

            // Damage depends on the bullet's current distance from the origin.
            currentHealth -= bullet.Damage;

            MessageDispatcher.SendMessage(Messages.BulletHit, 0f);
            
            // The bullet goes back to the pool on every hit, lethal or not.
            ObjectPoolController.Destroy(collider.gameObject);
            
            if (currentHealth <= 0f)
            {
                MessageDispatcher.SendMessage(Messages.EnemyKilled, 0f);

                Die();
            }
        }
    }

    /// <summary>
    /// Paired with OnDisable so disabled enemies stop reacting to these messages.
    /// </summary>
    private void OnEnable()
    {
        MessageDispatcher.AddListener(Messages.ExtractionSuccessful, OnExtractionSuccessful);
        MessageDispatcher.AddListener(Messages.PlayerExploded, OnGameOver);
        MessageDispatcher.AddListener(Messages.ShipExploded, OnGameOver);
    }


    private void OnDisable()
    {
        MessageDispatcher.RemoveListener(Messages.ExtractionSuccessful, OnExtractionSuccessful);
        MessageDispatcher.RemoveListener(Messages.PlayerExploded, OnGameOver);
        MessageDispatcher.RemoveListener(Messages.ShipExploded, OnGameOver);
    }

    /// <summary>
    /// Freezes the enemy by disabling its mover and stopping any child animation.
    /// </summary>
    private void OnGameOver(IMessage message)
    {
        ForwardMover.enabled = false;
        Animation animation = GetComponentInChildren<Animation>();
        if (animation)
        {
            animation.Stop();
        }
    }

    private void OnExtractionSuccessful(IMessage message)
    {
        Explode();
    }

    public void Explode()
    {
        // Disables the collider so no further bullet triggers register while it dies.
        _collider.enabled = false;

        ObjectPoolController.Instantiate(explosionPrefab, transform.position, transform.rotation);

        Die();
    }

    public void Die()
    {
        // Counts up to countBeforeSpawn deaths, then drops a crystal, every other one an upgrade
        // crystal, and resets.
        if (spawnCount < countBeforeSpawn)
        {
            spawnCount++;
        }
        else
        {
            spawnCount = 0;
            // With countBeforeSpawn 1, deaths run: count to 1, drop normal, count to 1, drop
            // upgrade, so every second death drops, alternating kinds.
            ObjectPoolController.Instantiate(dropUpgradeCrystal ? upgradeCrystalPrefab : crystalPrefab, transform.position + Vector3.up * .1f, Quaternion.identity);
            dropUpgradeCrystal = !dropUpgradeCrystal;
            AudioController.Play("pickup");

        }

        ObjectPoolController.Instantiate(deathParticles, transform.position, Quaternion.identity);
        ObjectPoolController.Destroy(gameObject);
    }

    private void Update()
    {
        if (transform.position.sqrMagnitude <= sqrSelfDestructRange)
        {
            RaycastHit hit;
            // Casts 0.25 units forward from just above the pivot; a hit in the mask explodes the
            // enemy.
            if (Physics.Raycast(transform.position + Vector3.up * .1f, transform.forward, out hit, .25f, checkAheadLayerMask.value))
            {
                Explode();
            }

            else
            {
                // After a miss, the check range shrinks to 0.7 units (0.49 squared), so later
                // checks happen only nearer the origin.
                sqrSelfDestructRange = .49f;
            }
        }
    }
}
