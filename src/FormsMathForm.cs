/*
 * Holds one answer form: it stores the number it shows and passes display work to a
 * FormsMathFormNumber. SetHoverLenghtAndNumber picks the one- or two-digit layout from the digit
 * count of askedNumber and then hides both hover and digits. CheckForm reports whether those
 * digits are visible.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;

public class FormsMathForm : MonoBehaviour
{
    public ObjectSequence formSequence;
    public FormsMathFormNumber numberScript;
    public int currentNumber;
    public int askedNumber;
    public bool canBeEdit = true;

    public void SetNumberForm(int numberToSet)
    {
        currentNumber = numberToSet;
        numberScript.SetNumber(numberToSet);
    }

    /// <summary>
    /// The layout is chosen by string length, so 7 gives child index 0 and 42 gives index 1. A
    /// value of three or more characters changes nothing.
    /// </summary>
    public void SetHoverLenghtAndNumber()
    {
        string numberToString = askedNumber.ToString();
        if (numberToString.Length == 1)
        {
            numberScript.numberSequence.setCurrentChildIndex(0);
            numberScript.oneDigit = true;
            numberScript.SetHoverNumber();
            numberScript.SetHoverActive(false);
            numberScript.SetNumberActive(false);
        }
        if (numberToString.Length == 2)
        {
            numberScript.numberSequence.setCurrentChildIndex(1);
            numberScript.twoDigit = true;
            numberScript.SetHoverNumber();
            numberScript.SetHoverActive(false);
            numberScript.SetNumberActive(false);
        }
    }

    public bool CheckForm()
    {
        return numberScript.CheckNumber();
    }
}
