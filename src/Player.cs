/*
 * Walks the player with a NavMeshAgent to whichever PlayerTarget is selected and interacts with it
 * on arrival. OnPlayerTargetSelected handles each PlayerTargetSelected broadcast. Reselecting the
 * current target interacts again once the player is in position. A new target deselects the old
 * one and cancels any move in progress, then either interacts at once if already in range or
 * starts MoveToPlayerTarget. Extraction disables the agent, the collider and this component. An
 * explosion sends PlayerExploded and deactivates the player.
 */
using System.Collections;
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.AI;

public class Player : MonoBehaviour, IExplodable
{
    NavMeshAgent navMeshAgent;
    Animator animator;
    PlayerTarget activeTarget = null;
    Coroutine currentMoveToTargetCoroutine;

    /// <summary>
    /// Fetched on first use, so callers that run before this component's own setup still get the
    /// agent.
    /// </summary>
    public NavMeshAgent NavMeshAgent 
    { 
        get 
        {
            if(navMeshAgent == null)
            {
                navMeshAgent = GetComponent<NavMeshAgent>();
            }

            return navMeshAgent;
        } 
    }

    bool isPositionedAtActiveTarget = false;

    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
    }

    private void OnEnable()
    {
        MessageDispatcher.AddListener(Messages.PlayerTargetSelected, OnPlayerTargetSelected);
        MessageDispatcher.AddListener(Messages.ExtractionSuccessful, OnExtractionSuccessful);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener(Messages.PlayerTargetSelected, OnPlayerTargetSelected);
        MessageDispatcher.RemoveListener(Messages.ExtractionSuccessful, OnExtractionSuccessful);

    }

    bool hasExtracted = false;
    void OnExtractionSuccessful (IMessage message)
    {
        hasExtracted = true;
        NavMeshAgent.enabled = false;

        StopAllCoroutines();

        GetComponent<Collider>().enabled = false;
        animator.SetTrigger("IsExtracting");
        // Disabling the component runs OnDisable, which removes both listeners.
        enabled = false;
    }

    void OnPlayerTargetSelected(IMessage message)
    {
        var target = message.Sender as PlayerTarget;

        if(target == null)
        {
            return;
        }

        // Reselecting the same target interacts only after arrival; clicks during the walk do
        // nothing.
        if(target == activeTarget)
        {
            if(isPositionedAtActiveTarget == true)
            {
                activeTarget.Interact();
            }
            return;
        }

        if(activeTarget != null)
        {
            activeTarget.Deselect();
        }

        activeTarget = target;
        isPositionedAtActiveTarget = false;

        if(currentMoveToTargetCoroutine != null)
        {
            StopCoroutine(currentMoveToTargetCoroutine);
        }

        if(WithinRangeOfTarget() == false)
        {
            currentMoveToTargetCoroutine =  StartCoroutine(MoveToPlayerTarget());
        }
        else
        {
            
            isPositionedAtActiveTarget = true;
            activeTarget.Interact();
        }
    }

    IEnumerator MoveToPlayerTarget()
    {
        // After extraction, no new movement starts.
        if(hasExtracted == true)
        {
            yield break;
        }
        NavMeshAgent.SetDestination(activeTarget.NavPoint.position);
        animator.SetBool("IsRunning", true);
        // Waits until the agent has a path before polling for arrival.
        yield return new WaitUntil(()=>{return NavMeshAgent.hasPath;});
        yield return new WaitUntil(()=>{return WithinRangeOfTarget() == true;});
        animator.SetBool("IsRunning", false);
        isPositionedAtActiveTarget = true;
        activeTarget.Interact();
    }

    bool WithinRangeOfTarget()
    {
        if(activeTarget == null)
        {
            return false;
        }

        // Arrival means the NavPoint is within about 0.22 units, since the squared distance is
        // under 0.05.
        return (activeTarget.NavPoint.position - transform.position).sqrMagnitude < 0.05f;
    }

    public void Explode()
    {
        StopAllCoroutines();
        MessageDispatcher.SendMessage(Messages.PlayerExploded, 0);
        gameObject.SetActive(false);
    }
}
