/*
 * Grid of TrainCell stored in TrainCellArray. Station reads it as grid[x][y].
 */
using EduUtils.GameUtil;
using UnityEngine;

public class TrainGrid : GridRepGenereic<TrainCell, TrainCellArray>
{
}
