/*
 * Asset listing the mission sets that MissionManager looks up by setID.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MissionData", menuName = "Scriptable/MissionData", order = 1)]
public class MissionData : ScriptableObject
{
	public string dataSetName;
	public List<MissionSet> availableMissions = new List<MissionSet>();
}
