/*
 * Shows a number on one digit sequence or on a set of digit sequences, as the oneDigit and
 * twoDigit flags choose. Set those flags before calling the other methods. The same flags decide
 * which hovers are toggled, which digit each hover expects and what CheckNumber inspects. Each
 * method tests both flags on its own, so if both are true, both layouts are updated.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;

public class FormsMathFormNumber : MonoBehaviour
{
    public ObjectSequence numberSequence;
    public ObjectSequence oneDigitSequence;
    public FormsMathFormNumberHover oneDigitHover;
    public ObjectSequence[] twoDigitSequence;
    public FormsMathFormNumberHover[] twoDigitHover;
    public int askedNumber;
    public bool oneDigit;
    public bool twoDigit;

    /// <summary>
    /// In two-digit mode each character of the decimal string sets the child index of the matching
    /// sequence, so 47 shows 4 and 7. More digits than twoDigitSequence entries throws. In
    /// one-digit mode the whole value is the child index.
    /// </summary>
    public void SetNumber(int numberToSet)
    {
        string numberToString = numberToSet.ToString();

        if (oneDigit)
        {
            oneDigitSequence.setCurrentChildIndex(numberToSet);
        }

        if (twoDigit)
        {
            char[] digits = numberToString.ToCharArray();
            for (int i = 0; i < digits.Length; i++)
            {
                int digit = int.Parse(digits[i].ToString());
                twoDigitSequence[i].setCurrentChildIndex(digit);
            }
        }
    }
    /// <summary>
    /// Hovers whose canBeEdit is false keep whatever active state they already have.
    /// </summary>
    public void SetHoverActive(bool active)
    {
        if (oneDigit && oneDigitHover.canBeEdit)
        {
            oneDigitHover.gameObject.SetActive(active);
        }
        if (twoDigit)
        {
            for (int i = 0; i < twoDigitHover.Length; i++)
            {
                if (twoDigitHover[i].canBeEdit)
                {
                    twoDigitHover[i].gameObject.SetActive(active);
                }
            }
        }
    }
    public void SetNumberActive(bool active)
    {
        if (oneDigit)
        {
            oneDigitSequence.gameObject.SetActive(active);
        }
        if (twoDigit)
        {
            // The bound comes from twoDigitHover while twoDigitSequence is indexed, so
            // twoDigitSequence needs at least as many entries.
            for (int i = 0; i < twoDigitHover.Length; i++)
            {
                twoDigitSequence[i].gameObject.SetActive(active);
            }
        }
    }
    public void SetHoverNumber()
    {
        if (oneDigit)
        {
            oneDigitHover.askedNumber = askedNumber;
        }
        if (twoDigit)
        {
            // Each hover gets one digit of askedNumber in order, so 35 gives 3 to the first hover
            // and 5 to the second.
            string numberToString = askedNumber.ToString();
            char[] digits = numberToString.ToCharArray();
            for (int i = 0; i < digits.Length; i++)
            {
                int digit = int.Parse(digits[i].ToString());
                twoDigitHover[i].askedNumber = digit;
            }
        }
    }
    /// <summary>
    /// One-digit mode is tested first and returns without looking at two-digit mode. With neither
    /// flag set the result is false.
    /// </summary>
    public bool CheckNumber()
    {
        if (oneDigit)
        {
            if (oneDigitSequence.gameObject.activeInHierarchy)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        if (twoDigit)
        {
            // This stays true only while every sequence so far is active. The first inactive one
            // returns false at once, and an empty array returns false.
            bool allShown = false;
            for (int i = 0; i < twoDigitSequence.Length; i++)
            {
                if (twoDigitSequence[i].gameObject.activeInHierarchy)
                {
                    allShown = true;
                }
                else
                {
                    allShown = false;
                    return allShown;
                }
            }
            return allShown;
        }
        return false;
    }
}
