/*
 * Spawns enemies at random spawn points on a timer whose interval shrinks over time. Start runs
 * two coroutines that share spawnDelay. One spawns an enemy and then waits spawnDelay. The other
 * lowers spawnDelay every spawnDelayDecreaseRate seconds, but never below minimumSpawnDelay. Both
 * stop when the ExtractionSuccessful message arrives.
 */
using System.Collections;
using com.ootii.Messages;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    [SerializeField] private GameObject enemyPrefab;
    [SerializeField] private Transform[] spawnPoints;
    [SerializeField] private float spawnDelay = 4.0f;
    [SerializeField] private float spawnDelayDecreaseRate = 5.0f;
    [SerializeField] private float spawnDelayDecreaseAmount = 0.1f;
    [SerializeField] private float minimumSpawnDelay = 1.0f;

    private void Start()
    {
        StartCoroutine(Spawn());

        StartCoroutine(DecreaseSpawnDelay());
    }

    private void OnEnable()
    {
        MessageDispatcher.AddListener(Messages.ExtractionSuccessful, OnExtractionSuccessful);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener(Messages.ExtractionSuccessful, OnExtractionSuccessful);
    }

    private void OnExtractionSuccessful (IMessage message)
    {
        StopAllCoroutines();
    }

    IEnumerator Spawn()
    {
        while (true)
        {
            // The int overload of Random.Range excludes its upper bound, so every index from 0 to
            // Length - 1 can be picked.
            var randomSpawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
            ObjectPoolController.Instantiate(enemyPrefab, randomSpawnPoint.position, randomSpawnPoint.rotation);

            // spawnDelay is read again on each loop, so each reduction applies from the next wait.
            yield return new WaitForSeconds(spawnDelay);
        }
    }

    IEnumerator DecreaseSpawnDelay()
    {
        while (true)
        {
            yield return new WaitForSeconds(spawnDelayDecreaseRate);
            // With the defaults, 4.0 drops by 0.1 every 5 seconds and reaches the 1.0 floor after
            // 30 steps, about 150 seconds.
            spawnDelay = Mathf.Max(spawnDelay - spawnDelayDecreaseAmount, minimumSpawnDelay);
        }
    }

   
}
