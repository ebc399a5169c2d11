/*
 * Provides four setup routines, one per game variant, that fill the digit slots with random
 * values. The termen arrays are read pairwise by index, so the slot at index i of one array is
 * constrained by the slot at the same index of another.
 */
using UnityEngine;

public class AppleOrdin : MonoBehaviour
{
    public AppleNumber[] questionNumbers;
    public AppleNumber[] termen1;
    public AppleNumber[] termen2;
    public AppleNumber[] termen3;
    public void PutQuestionCap2Game1()
    {
        // termen2 is indexed by the same i as termen1, so termen1 must have at least as many slots
        // as termen2.
        for (int i = 0; i < termen1.Length; i++)
        {
            termen1[i].PutNumber(termen1[i].minNumber, termen1[i].maxNumber);
        }
        for (int i = 0; i < termen2.Length; i++)
        {
            // Upper bound for the paired digit: 3 gives 9-6=3, 4 gives 1, 2 is set to 3 instead of
            // 5, and 0 or 1 give 4.
            int maxval = 9 - termen1[i].currentNumber * 2;
            if (termen1[i].currentNumber == 2)
            {
                maxval = 3;
            }
            else if (termen1[i].currentNumber <= 1)
            {
                maxval = 4;
            }
            termen2[i].PutNumber(termen2[i].minNumber, maxval);
        }
    }
    public void PutQuestionCap2Game2()
    {
        for (int i = 0; i < termen1.Length; i++)
        {
            termen1[i].PutNumber(termen1[i].minNumber, termen1[i].maxNumber);
        }
        for (int i = 0; i < termen2.Length; i++)
        {
            // The second digit's range is tied to the first. For 4 or less it runs from its
            // minimum up to the first digit. For 7 the range runs from 7-(9-7)=5 to 7.
            if(termen1[i].currentNumber <=4)
            {
                termen2[i].PutNumber(termen2[i].minNumber, termen1[i].currentNumber);
            }
            else
            {
                termen2[i].PutNumber(termen1[i].currentNumber - (9 - termen1[i].currentNumber), termen1[i].currentNumber);
            }
        }
    }
    public void PutQuestionCap2Game3()
    {
        for (int i = 0; i < questionNumbers.Length; i++)
        {
             questionNumbers[i].PutNumber(questionNumbers[i].minNumber, questionNumbers[i].maxNumber);
        }
    }
    public void PutQuestionCap2Game4()
    {
        for (int i = 0; i < termen1.Length; i++)
        {
            // The loop runs over termen1.Length but fills termen3, so termen3 needs at least that
            // many slots.
            termen3[i].PutNumber(termen3[i].minNumber, termen3[i].maxNumber);
        }

        for (int i = 0; i < termen1.Length; i++)
        {
            if (i == termen1.Length - 1)
            {
                // Only the last slots are chained: if termen3's last digit is 2, termen1's last
                // starts at 3, and termen2's last then starts one above whatever termen1 drew.
                termen1[i].PutNumber(termen3[termen3.Length - 1].currentNumber + 1, termen1[i].maxNumber);
            }
            else
            {
                termen1[i].PutNumber(termen1[i].minNumber, termen1[i].maxNumber);
            }
        }
        for (int i = 0; i < termen1.Length; i++)
        {
            if (i == termen1.Length - 1)
            {
                termen2[i].PutNumber((termen1[termen1.Length - 1].currentNumber + 1), termen2[i].maxNumber);
            }
            else
            {
                termen2[i].PutNumber(termen2[i].minNumber, termen2[i].maxNumber);
            }
        }
    }
}
