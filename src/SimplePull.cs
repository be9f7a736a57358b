/*
 * A fixed-size pool that instantiates pullCapacity copies of prefab under itself at Start and
 * hands them out in round-robin order.
 */
using UnityEngine;

[System.Serializable]
public class SimplePull : MonoBehaviour
{
	public GameObject prefab;
	public int pullCapacity = 5;
	private PullerBase[] pullArray;
	private int currentObject;

	private void Start()
	{
		pullArray = new PullerBase[pullCapacity];

		for (int i = 0; i < pullCapacity; i++)
		{
			var obj = Instantiate(prefab, transform.position, prefab.transform.rotation).GetComponent<PullerBase>();
			obj.isReady = true;
			obj.pulledPosition = transform.position;
			obj.transform.SetParent(transform);
			pullArray[i] = obj;
			// Init runs once at creation, so each object goes through its start-up behaviour
			// immediately.
			pullArray[i].Init();
		}
	}

	public PullerBase GetObject()
	{
		// Only the slot at the cursor is checked. If it is busy, null is returned and the cursor
		// stays put, so later requests wait on that object. With capacity 5, the sixth request
		// checks slot 0 again.
		if (pullArray[currentObject].isReady)
		{
			var obj = pullArray[currentObject];
			currentObject++;

			if (currentObject >= pullArray.Length)
			{
				currentObject = 0;
			}

			obj.isReady = false;
			return obj;
		}

		return null;
	}
}
