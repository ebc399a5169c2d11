/*
 * Rolls a random digit child on a button and stores its 1-based value; ButtonNumberEvent reports
 * mouse events for a ButtonNumber.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils;

public class ButtonNumber : MonoBehaviour 
{
	public ObjectSequence number;
	
	[ReadOnly]
	public int buttonNumber;
	
	public int SetNumber()
	{
		number.setRandomCurrentChildIndex();
		// Child index 0 gives value 1, which matches the manager's goodNumber (numeral index + 1).
		buttonNumber = ((int)number.CurrentChildIndex) + 1;
		
		return buttonNumber;
	}
}

public class ButtonNumberEvent : GenericMouseEvent<ButtonNumber>
{
}
