/*
 * Inspector-set data: a list of station spawn grid points and a maximum station count.
 */
using UnityEngine;
using EduUtils;
using EduUtils.GameUtil;

public class BgArray : MonoBehaviour 
{
	public GridPoint [] StationSpawnPoints;
	public int maxStation;
}
