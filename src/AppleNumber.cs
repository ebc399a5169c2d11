/*
 * A single digit slot. PutNumber draws a value between the given bounds with Randomizer and shows
 * it by selecting that child of the number ObjectSequence; skip marks slots that questions hide
 * and answering passes over.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;

public class AppleNumber : MonoBehaviour {

    public ObjectSequence number;
    [ReadOnly]
    public int currentNumber;

    public int maxNumber;
    public int minNumber;
    public bool skip;
	public void PutNumber(int minimNumber, int maximumNumber){
        Randomizer rnd = new Randomizer(minimNumber,maximumNumber);
        currentNumber = rnd.getRandom();
        number.setCurrentChildIndex(currentNumber);
    }
	
}
