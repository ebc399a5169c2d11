/*
 * Copies answer digits into question digits, joins them into dividend and divisor, and writes the
 * quotient's digits into the termen3 slots, units first. Calc marks as skip the high-order slots
 * the quotient does not need and hides them. It then places slot 1 for the active question layout
 * and hides every hover and bad hover. Init sets the question digits that Calc reads, so it has to
 * run first.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;
using System;

public class ImpartiriiQuestion : MonoBehaviour {
    public ImpartiriiNumber[] termen1Raspuns;
    public ImpartiriiNumber[] termen2Raspuns;
    public ImpartiriiNumber[] termen1Intrebare;
    public ImpartiriiNumber[] termen2Intrebare;
    public ImpartiriiNumber[] termen3;
    public GameObject[] badHovers;
    public GameObject[] hovers;
    [ReadOnly]
    public int number1;
    [ReadOnly]
    public int number2;
    [ReadOnly]
    public int finalNumber;
    public int numberLenght;
    public bool question1;
    public bool question2;

    public void Init()
    {
        for (int i = 0; i < termen1Intrebare.Length; i++)
        {
            // Question digits mirror answer digits index by index, so termen1Raspuns needs at
            // least as many entries as termen1Intrebare.
            termen1Intrebare[i].currentNumber = termen1Raspuns[i].currentNumber;
            termen1Intrebare[i].number.setCurrentChildIndex(termen1Intrebare[i].currentNumber);
        }
        for (int i = 0; i < termen2Intrebare.Length; i++)
        {
            termen2Intrebare[i].currentNumber = termen2Raspuns[i].currentNumber;
            termen2Intrebare[i].number.setCurrentChildIndex(termen2Intrebare[i].currentNumber);
            // A divisor digit whose answer counterpart is marked skip is hidden.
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
        // Integer division drops any remainder; a divisor of 0 throws.
        finalNumber = number1 / number2;

        string intermediar = finalNumber.ToString();
        char[] rezultatFinalVectori = intermediar.ToCharArray();

        int numberLenghtIntermediar = rezultatFinalVectori.Length;
        // With numberLenght 2 and quotient 7 the difference is 1, so only the last termen3 slot is
        // marked skip.
        int numberDifference = numberLenght - numberLenghtIntermediar;
        if (numberDifference > 0)
        {
            for (int i = termen3.Length - 1; i > (termen3.Length - 1) - numberDifference; i--)
            {
                termen3[i].skip = true;
            }
        }
        // Reversing puts the units digit first, so quotient 14 gives termen3[0] the digit 4 and
        // termen3[1] the digit 1.
        Array.Reverse(rezultatFinalVectori);

        for (int i = 0; i < rezultatFinalVectori.Length; i++)
        {
            string numberi = rezultatFinalVectori[i].ToString();
            termen3[i].currentNumber = int.Parse(numberi);
            termen3[i].number.setCurrentChildIndex(termen3[i].currentNumber);
        }
        for (int i = 0; i < termen3.Length; i++)
        {
            // Skipped slots give x 1.2 and filled slots give 0.49. question2 keeps termen3[0]'s y,
            // and when both flags are set its position replaces question1's.
            Vector3 pozitieNumarResult = Vector3.zero;
            if (termen3[i].skip == true)
            {

                termen3[i].gameObject.SetActive(false);
                if (question1)
                {
                    pozitieNumarResult = new Vector3(1.2f, -0.106f);
                }
                if (question2)
                {
                    pozitieNumarResult = new Vector3(1.2f, termen3[0].transform.position.y);
                }
            }
            else if (termen3[i].skip == false)
            {
                if (question1)
                {
                    pozitieNumarResult = new Vector3(0.49f, -0.106f);
                }
                if (question2)
                {
                    pozitieNumarResult = new Vector3(0.49f, termen3[0].transform.position.y);
                }


            }
            // Moves only slot 1 and its hovers; the position set on the last pass of the loop wins.
            termen3[1].transform.position = pozitieNumarResult;
            hovers[1].transform.position = pozitieNumarResult;
            badHovers[1].transform.position = pozitieNumarResult;
        }
        // The bound comes from badHovers, so hovers needs at least as many entries.
        for (int i = 0; i < badHovers.Length; i++)
        {
            badHovers[i].SetActive(false);
            hovers[i].SetActive(false);
        }

    }
    /// <summary>
    /// Concatenates the digits in array order, so {1, 2} gives 12.
    /// </summary>
    private int GetNumber(ImpartiriiNumber[] cifre)
    {
        string joined = string.Empty;
        for (int i = 0; i < cifre.Length; i++)
        {
            joined += cifre[i].currentNumber.ToString();
        }
        return int.Parse(joined);
    }
}
