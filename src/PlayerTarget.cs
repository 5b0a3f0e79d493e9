/*
 * Base class for clickable objects the player walks to. A pointer down broadcasts
 * PlayerTargetSelected with the target as sender. It calls OnSelect once until Deselect resets the
 * flag. Deselect and Interact forward to virtual hooks that Gun and Ship override.
 */
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerTarget : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] private Transform navPoint;
    protected bool isSelected = false;

    public void OnPointerDown(PointerEventData eventData)
    {
        Select();
    }

    public Transform NavPoint => navPoint;

    protected virtual void Select()
    {
        // The broadcast goes out on every click, so Player also sees repeat clicks on an already
        // selected target.
        MessageDispatcher.SendMessage(this, Messages.PlayerTargetSelected, null, 0.0f);
        if(isSelected == false)
        {
            OnSelect();
            isSelected = true;
        }
        
    }

    protected virtual void OnSelect()
    {
    }

    public void Deselect()
    {
        isSelected = false;
        OnDeselect();
    }

    protected virtual void OnDeselect()
    {

    }

    public void Interact()
    {
        OnInteract();
    }

    protected virtual void OnInteract()
    {

    }
}
