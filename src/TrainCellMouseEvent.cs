/*
 * Mouse event component specialised for TrainCell targets.
 */
using EduUtils.Events;
using UnityEngine;

public class TrainCellMouseEvent : GenericMouseEvent<TrainCell>
{
}
