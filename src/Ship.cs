using com.ootii.Messages;
using UnityEngine;

public class Ship : MonoBehaviour, IExplodable
{
    [SerializeField] private GameObject explosionPrefab;

    public void Explode()
    {
        MessageDispatcher.SendMessage(Messages.ShipExploded, 0);
        ObjectPoolController.Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        gameObject.SetActive(false);
    }
}
