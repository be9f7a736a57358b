/*
 * Spawns pooled effects. Puller hands out objects from a SimplePull pool for FxType.OnDestroy and
 * places and initializes them. PulledObject plays its particles, then returns itself to the pool
 * after lifeTime seconds.
 */
using System.Collections;
using UnityEngine;

public class PulledObject : PullerBase
{
	public ParticleSystem[] particles;
	public float lifeTime = 1.0f;

	public override void Init()
	{
		foreach (var item in particles)
		{
			item.Play();
		}

		StartCoroutine("PutBackDelayed");
	}

	public IEnumerator PutBackDelayed()
	{
		yield return new WaitForSeconds(lifeTime);
		PutBack();
	}

	public override void PutBack()
	{
		foreach (var item in particles)
		{
			item.Stop();
		}

		// Moving back to the pool position and setting isReady makes the object available to
		// SimplePull again.
		transform.position = pulledPosition;
		isReady = true;
	}
}

public class Puller : MSingleton<Puller>
{
	public SimplePull onDestroyPull;

	public GameObject GetObject(FxType type, Vector3 position, Quaternion rotation)
	{
		PullerBase obj = null;

		if (type == FxType.OnDestroy)
		{
			obj = onDestroyPull.GetObject();
		}

		// The result is null when the type is not OnDestroy or the pool's next slot is still busy.
		if (obj != null)
		{
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			obj.Init();
			return obj.gameObject;
		}

		return null;
	}
}

public abstract class PullerBase : MonoBehaviour
{
	[HideInInspector]
	public Vector3 pulledPosition;
	public bool isReady = true;
	public abstract void Init();
	public abstract void PutBack();
}
