/*
 * Shows one digit of the digital time and keeps the value in number. The manager draws from
 * numbers, or from numberWithRestriction when haveRestriction is set. When canBeSkip is set, a 0
 * hides the digit.
 */
using UnityEngine;
using EduUtils.Visual;

public class ClockTimeNumber : MonoBehaviour
{
    public ObjectSequence numberSequence;
    public int[] numbers;
    public int[] numberWithRestriction;
    [ReadOnly]
    public int number;
    public bool canBeSkip;
    [ReadOnly]
    public bool haveRestriction;
    public void SetNumber(int numberToSet)
    {
        numberSequence.setCurrentChildIndex(numberToSet);
        number = numberToSet;
        if (canBeSkip)
        {
            if (numberToSet == 0)
            {
                numberSequence.gameObject.SetActive(false);
            }
            else
            {
                numberSequence.gameObject.SetActive(true);
            }
        }
        
    }

}
