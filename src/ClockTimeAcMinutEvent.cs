/*
 * Mouse event component whose events carry a ClockTimeWallClock; it adds nothing to its generic
 * base.
 */
using UnityEngine;
using EduUtils.Events;

public class ClockTimeAcMinutEvent : GenericMouseEvent<ClockTimeWallClock>
{
}
