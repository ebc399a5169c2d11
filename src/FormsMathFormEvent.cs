/*
 * Names a mouse event type for FormsMathForm targets, adding no members.
 */
using UnityEngine;
using EduUtils.Events;

public class FormsMathFormEvent : GenericMouseEvent<FormsMathForm>
{
	
}
