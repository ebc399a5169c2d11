/*
 * Shows a number's decimal digits, setting each digit sequence, left to right, to that digit's
 * child index.
 */
using UnityEngine;
using EduUtils.Visual;

public class GiftNumber : MonoBehaviour {
	 public ObjectSequence[] numbers;
	 public void SetNumber(int numberToSet){
		 string numberString = numberToSet.ToString();
		 char[] charArray = numberString.ToCharArray();
		 for (int i = 0; i < charArray.Length; i++) {
			 string numberChar = charArray[i].ToString();
			 
			 numbers[i].setCurrentChildIndex(int.Parse(numberChar));
		 }
	 }
}
