using UnityEngine;
using EduUtils.Common;


/// <summary>
/// Monster grid array.
/// </summary>
[System.Serializable]
public class MonsterGridArray : MultiDimensionalArray<EnemyCell> {

	/// <summary>
	/// Size is passed straight to the base array.
	/// </summary>
	public MonsterGridArray(int size) : base(size)
	{
	}
		
}
