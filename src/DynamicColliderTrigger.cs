/*
 * Logs an error when a collider tagged Activator enters its trigger.
 */
using UnityEngine;

public class DynamicColliderTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
    
		if (other.tag == "Activator")
		{
			Debug.LogError("Avivate dynamic");
		}

	}
}
