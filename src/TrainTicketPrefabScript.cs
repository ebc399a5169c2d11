/*
 * Rolls a random digit on each digit object, hides leading zeros, and parses the digits into
 * ticketNumber.
 */
using UnityEngine;
using EduUtils;
using EduUtils.Visual;

public class TrainTicketPrefabScript : MonoBehaviour 
{
	public ObjectSequence [] numbers;
	[ReadOnly]
	public int ticketNumber;
	
	public int SetNumber()
	{
		string numberString = string.Empty;
		
		for (int i = 0; i < numbers.Length; ++i)
		{
			numbers[i].setRandomCurrentChildIndex();

			//se la prima cifra è 0 spegnila
			if (i == 0 && numbers[i].CurrentChildIndex == 0)
			{
				numbers[i].gameObject.SetActive(false);
			}
			else
			{
				numbers[i].gameObject.SetActive(true);
			}
			
			// A later digit shows only if some digit up to and including it is nonzero, so 0,0,5
			// shows just "5" and parses as 5. All zeros show nothing and give 0.
			if (i >= 1)
			{
				bool activate = false;
				for (int j = 0; j <= i; ++j)
				{
					if (numbers[j].CurrentChildIndex != 0 && activate == false)
					{
						activate = true;
					}
				}

				numbers[i].gameObject.SetActive(activate);
			}
			
			numberString += numbers[i].CurrentChildIndex.ToString();
		}

		return ticketNumber = int.Parse(numberString);
	}
}
