/*
 * Holds one arithmetic expression shown as digit slots, each array stored units digit first. Init
 * copies the digits chosen on the answer slots (Raspuns) into the question slots (Intrebare),
 * hides question slots whose answer slot is skipped, and calls Calc. Calc rebuilds both operands
 * from their digits, applies the operation chosen by the flags, and writes the result's digits
 * into termen3, hiding unused leading slots.
 */
using UnityEngine;


public class AppleQuestion : MonoBehaviour {

    public AppleNumber[] termen1Raspuns;
    public AppleNumber[] termen2Raspuns;
    public AppleNumber[] termen1Intrebare;
    public AppleNumber[] termen2Intrebare;
    public AppleNumber[] termen3;
    [ReadOnly]
    public int number1;
    [ReadOnly]
    public int number2;
    [ReadOnly]
    public int finalNumber;
    public bool adunare;
    public bool diferenta;
    public bool inmultire;
    public bool impartire;
    public int numberLenght;

    public void Init()
    {
        for (int i = 0; i < termen1Intrebare.Length; i++)
        {
            termen1Intrebare[i].currentNumber = termen1Raspuns[i].currentNumber;
            termen1Intrebare[i].number.setCurrentChildIndex(termen1Intrebare[i].currentNumber);
            
        }
        for (int i = 0; i < termen2Intrebare.Length; i++)
        {
            termen2Intrebare[i].currentNumber = termen2Raspuns[i].currentNumber;
            termen2Intrebare[i].number.setCurrentChildIndex(termen2Intrebare[i].currentNumber);
            // A question digit is hidden when its answer slot is skipped, but its copied value
            // still counts in GetNumber.
            if (termen2Raspuns[i].skip)
            {
                termen2Intrebare[i].gameObject.SetActive(false);
            }
        }
        Calc();
    }

    public void Calc()
    {
        number1 = GetNumber(termen1Intrebare);
        number2 = GetNumber(termen2Intrebare);
        // The flags are checked in order, so if more than one is set the last one wins; if none is
        // set, finalNumber keeps its previous value.
        if (adunare)
        {
           finalNumber =  number1 + number2;
        }
        if(diferenta)
        {
            finalNumber = number1 - number2;
        }
        if (inmultire)
        {
            finalNumber = number1 * number2;
        }
        if (impartire)
        {
            finalNumber = number1 / number2;
        }
        string final = finalNumber.ToString();
        char[] charNums = final.ToCharArray();
        int numberDigit = charNums.Length;

        // Example: numberLenght 3 and result 42 give difference 1, so termen3[2] is marked skip
        // and hidden below; this code only sets skip and never clears it.
        int difference = numberLenght - numberDigit;
        if (difference > 0)
        {
            for (int i = termen3.Length-1; i > termen3.Length-1 - difference ; i--)
            {
                termen3[i].skip = true;
            }
        }

        // Reversed so index 0 holds the units digit, matching termen3's order: 42 becomes '2','4',
        // giving termen3[0]=2 and termen3[1]=4.
        System.Array.Reverse(charNums);


        for (int i = 0; i < charNums.Length; i++)
        {
            string newNUm = charNums[i].ToString();
            termen3[i].currentNumber = int.Parse(newNUm);
            termen3[i].number.setCurrentChildIndex(termen3[i].currentNumber);
        }

        for (int i = 0; i < termen3.Length; i++)
        {
            if (termen3[i].skip == true)
            {
                termen3[i].gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Reads from the last slot down to the first, so slots [3,1] join as "13" and give 13.
    /// </summary>
    int GetNumber(AppleNumber[] cifre){
        string final = string.Empty;
        for (int i = cifre.Length -1; i > -1; i--){
            final += cifre[i].currentNumber.ToString();
        }
        return int.Parse(final);
    }
}
