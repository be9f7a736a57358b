/*
 * Holds an int alongside a copy multiplied by a random noise factor, and logs an error and quits
 * the application when the two disagree on read or write. Call Reset first to pick the noise and
 * the baseline.
 */
using UnityEngine;

/// <summary>
/// secure int
/// </summary>
[System.Serializable]
public class MInt
{
	private int _exposed;
	private int _unexposed;
	private int _default;
	private int _noise = 1;

	public int Value
	{
		get
		{
			// The check is skipped while the value still equals the Reset default. Example: with
			// noise 3, the value 7 is stored as 21, and 21 / 3 gives 7 back.
			if (_exposed != _default && _exposed != (_unexposed / _noise))
			{
				Debug.LogError("M_DS");
				Application.Quit();
				return 0;
			}

			return _exposed;
		}
		set
		{
			if (_exposed != _default && _exposed != (_unexposed / _noise))
			{
				Debug.LogError("M_DS");
				Application.Quit();
				return;
			}

			_exposed = value;
			_unexposed = value * _noise;
		}
	}

	public void Reset(int defaultValue = 0)
	{
		_default = defaultValue;
		_exposed = defaultValue;
		_unexposed = defaultValue;
		_noise = Random.Range(1, 5);
	}

	public override string ToString()
	{
		return Value.ToString();
	}
}
