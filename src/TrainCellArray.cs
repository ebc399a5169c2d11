/*
 * Serializable MultiDimensionalArray of TrainCell used as the grid's backing store.
 */
using EduUtils.Common;
using UnityEngine;

[System.Serializable]
public class TrainCellArray : MultiDimensionalArray<TrainCell>
{
    public TrainCellArray(int size) : base(size)
    {
    }
}
