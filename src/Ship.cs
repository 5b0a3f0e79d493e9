/*
 * A selectable ship that shows or hides the ship UI on select and deselect. When it explodes it
 * broadcasts ShipExploded, which GameManager treats as game over. It then spawns an explosion at
 * its position and deactivates itself.
 */
using com.ootii.Messages;
using UnityEngine;

public class Ship : PlayerTarget, IExplodable
{
    [SerializeField] private GameObject explosionPrefab;

    protected override void OnSelect()
    {
        MessageDispatcher.SendMessage(this, Messages.DisplayShipUI, true, 0.0f);
    }

    protected override void OnDeselect()
    {
        MessageDispatcher.SendMessage(this, Messages.DisplayShipUI, false, 0.0f);
    }

    public void Explode()
    {
        MessageDispatcher.SendMessage(Messages.ShipExploded, 0);
        ObjectPoolController.Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        gameObject.SetActive(false);
    }
}
