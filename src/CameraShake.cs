/*
 * Jitters the local position and rotation of the transform it sits on around a captured origin,
 * using per-type strength and fade rate from an inspector list. Shake records the origin and arms
 * the effect; each Update then offsets the transform by the current intensity and lowers it by the
 * decay until it reaches zero, when the origin is restored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	private Vector3 originPosition;

	private Quaternion originRotation;

	/// <summary>
	/// Set in Awake to the most recently awoken instance.
	/// </summary>
	public static CameraShake action;

	public List<ShakeSetings> settings = new List<ShakeSetings>();

	private float shake_decay = 0.002f;

	private float shake_intensity = 0.1f;

	private bool shaking;

	private Transform _transform;

	private void Awake()
	{
		action = this;
		_transform = transform;
	}

	public void Shake(ShakeType type)
	{
		// A shake already running is not restarted or replaced, so the origin stays the one
		// captured first.
		if(!shaking){
			// SingleOrDefault returns null when no entry has this type, so the call does nothing;
			// it throws if two entries share the type.
			var setings = settings.SingleOrDefault(o=>o.type==type);
			if(setings==null){
				return;
			}
			shake_decay = setings.shake_decay;
			shake_intensity = setings.baseShake_intensity;
			originPosition = _transform.localPosition;
			originRotation = _transform.localRotation;
			shaking = true;
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown("1"))
		{
			Shake(ShakeType.GetHit);
		}
		if (Input.GetKeyDown("2"))
		{
			Shake(ShakeType.Revive);
		}
		if(!shaking)
			return;
		// With intensity 0.1 and decay 0.002 the shake lasts about 50 frames before the origin is
		// restored.
		if(shake_intensity > 0){
			_transform.localPosition = originPosition + Random.insideUnitSphere * shake_intensity;
			_transform.localRotation = new Quaternion(
				originRotation.x + Random.Range(-shake_intensity,shake_intensity)*.2f,
				originRotation.y + Random.Range(-shake_intensity,shake_intensity)*.2f,
				originRotation.z + Random.Range(-shake_intensity,shake_intensity)*.2f,
				originRotation.w + Random.Range(-shake_intensity,shake_intensity)*.2f);
			shake_intensity -= shake_decay;
		}else{
			shaking = false;
			_transform.localPosition = originPosition;
			_transform.localRotation = originRotation;
		}
	}
}

[System.Serializable]
public class ShakeSetings
{
	public ShakeType type;
	public float shake_decay;
	public float baseShake_intensity;
}
