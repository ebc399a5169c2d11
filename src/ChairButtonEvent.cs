/*
 * Specializes the generic mouse event for ChairButtonController and adds no members of its own.
 */
using UnityEngine;

using EduUtils.Events;

using DG.Tweening;


public class ChairButtonEvent : GenericMouseEvent<ChairButtonController> {
}
