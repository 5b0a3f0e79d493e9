/*
 * Slides a UI panel between a hidden and a shown anchored Y when a message named by DisplayMessage
 * arrives, carrying a PlayerTarget sender and a bool show flag. Subclasses choose the message, the
 * heights and whether display is allowed, and fill themselves in through OnWillDisplay before
 * showing.
 */
using UnityEngine;
using com.ootii.Messages;
using DG.Tweening;

public class PlayerTargetUIPanel : MonoBehaviour
{
    private RectTransform rectTransform;
    private float hiddenY;

    private string displayMessage;
    public virtual string DisplayMessage
    {
        get
        {
            return string.Empty;
        }
    }

    [SerializeField] private float hideShowSpeed = 10f;

    public virtual float ResetHeight
    {
        get
        {
            return hiddenY;
        }
    }

    public virtual float DisplayHeight
    {
        get
        {
            return 0f;
        }
    }
    public virtual bool AllowDisplay
    {
        get
        {
            return true;
        }
    }

    private void Awake()
    {
        //cache components
        rectTransform = GetComponent<RectTransform>();
        // The starting position becomes the hidden height, so the panel must begin in its
        // off-screen spot.
        hiddenY = rectTransform.anchoredPosition.y;
    }

    private void OnEnable()
    {
        MessageDispatcher.AddListener(DisplayMessage, OnDisplay);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener(DisplayMessage, OnDisplay);
    }

    private void OnDisplay(IMessage message)
    {
        PlayerTarget playerTarget = message.Sender as PlayerTarget;
        bool shouldDisplay = (bool)message.Data;

        if (!AllowDisplay)
        {
            shouldDisplay = false;
        }

        // A running slide is killed first so a new show or hide doesn't compete with it.
        if (DOTween.IsTweening(rectTransform))
        {
            DOTween.Kill(rectTransform);
        }

        if (shouldDisplay)
        {
            //update UI based on player target
            OnWillDisplay(playerTarget);
        }

        // Speed-based, so hideShowSpeed is units per second rather than a duration.
        rectTransform.DOAnchorPosY(shouldDisplay ? DisplayHeight : ResetHeight, hideShowSpeed).SetSpeedBased(true);
    }

    protected virtual void OnWillDisplay(PlayerTarget playerTarget)
    {

    }
}
