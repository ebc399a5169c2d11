/*
 * Shows one answer choice for the weight game: a digit display chosen by how many digits the
 * weight has, and a unit text placed after the digits. The game manager calls ResetButton, picks
 * the text child and then calls SetNumber each question. DoFadeBadButton hides a choice once
 * another one wins, and ResetButton restores full colour before the label is used again.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;
using DG.Tweening;

public class AnimalWeightLabel : MonoBehaviour
{
    public ObjectSequence text;
    public ObjectSequence number;
    public ObjectSequence oneDigit;
    public ObjectSequence[] twoDigits;
    public ObjectSequence[] treeDigits;

    public bool good;

    private float textPosX;
    /// <summary>
    /// Picks the number child by digit count (index 0, 1 or 2 for one, two or three digits) and
    /// sets each digit sequence to that digit's value. For example, 47 selects child 1, sets
    /// twoDigits[0] to 4 and twoDigits[1] to 7, and puts the text at x 0.9. A weight with four or
    /// more digits changes no display and leaves textPosX as it was.
    /// </summary>
    public void SetNumber(int animalWeight)
    {

        string stringFromInt = animalWeight.ToString();

        if (stringFromInt.Length == 1)
        {
            number.setCurrentChildIndex(0);
            oneDigit.setCurrentChildIndex(animalWeight);
            textPosX = 0.6f;
        }
        else if (stringFromInt.Length == 2)
        {
            number.setCurrentChildIndex(1);
            char[] strArr = stringFromInt.ToCharArray();
            for (int i = 0; i < strArr.Length; i++)
            {
                string num = strArr[i].ToString();
                int digit = int.Parse(num);
                twoDigits[i].setCurrentChildIndex(digit);
            }
            textPosX = 0.9f;
        }
        else if (stringFromInt.Length == 3)
        {
            number.setCurrentChildIndex(2);
            char[] strArr = stringFromInt.ToCharArray();
            for (int i = 0; i < strArr.Length; i++)
            {
                string num = strArr[i].ToString();
                int digit = int.Parse(num);
                treeDigits[i].setCurrentChildIndex(digit);
            }
            textPosX = 1.2f;
        }


        // The text is shifted right as the number gets wider, by 0.3 for each extra digit.
        text.transform.transform.localPosition = new Vector3(textPosX, 0f, 0f);

    }

    public void DoFadeBadButton()
    {
        SpriteRenderer[] sArr = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach(SpriteRenderer sr in sArr)
        {
            // Fades each child sprite to alpha 0 over one second; ResetButton undoes this by
            // setting the colour back to white.
            sr.DOFade(0, 1).SetEase(Ease.Linear);
        }
    }

    public void ResetButton()
    {
        SpriteRenderer[] sArr = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in sArr)
        {
            sr.color = Color.white;
        }
    }
}
