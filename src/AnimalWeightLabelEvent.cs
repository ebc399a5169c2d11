/*
 * Mouse event component whose events hand the clicked AnimalWeightLabel to its listener.
 */
using UnityEngine;

public class AnimalWeightLabelEvent : EduUtils.Events.GenericMouseEvent<AnimalWeightLabel>
{

}
