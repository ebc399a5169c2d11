/*
 * Holds one displayed number: currentNumber keeps the value and the ObjectSequence shows it as a
 * child index, so both setters update the two together. PutNumberRandom draws the value from a
 * Randomizer built on the given bounds.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.GameUtil;

public class ImpartiriiNumber : MonoBehaviour
{
    public ObjectSequence number;
    public int currentNumber;
    public int maxNumber;
    public int minNumber;
    public bool skip;

    public void PutNumberRandom(int minimNumber, int maximumNumber)
    {
        Randomizer numbers = new Randomizer(minimNumber, maximumNumber);
        currentNumber = numbers.getRandom();
        number.setCurrentChildIndex(currentNumber);
    }
    public void SetNumber(int numberToSet)
    {
        currentNumber = numberToSet;
        number.setCurrentChildIndex(numberToSet);
    }

    public ImpartiriiNumber()
    {
    }
}
