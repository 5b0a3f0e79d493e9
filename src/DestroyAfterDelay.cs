/*
 * Returns its game object to the pool four seconds after starting.
 */
using System.Collections;
using UnityEngine;

public class DestroyAfterDelay : MonoBehaviour 
{
	private IEnumerator Start () 
	{
	    yield return new WaitForSeconds(4);

        ObjectPoolController.Destroy(gameObject);
	}
}
