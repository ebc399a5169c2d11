/*
 * Builds a product question. The first shuffled term gets a value from numberSet, the others get
 * random values in minRange..maxRange, and goodTotal is their product. A wrong total multiplies
 * the random terms by a value drawn from numberSet plus badNumberToAdd, after the value actually
 * used is removed. Example: terms 4 (from numberSet) and 3 give 12, and drawing 5 gives the wrong
 * total 15.
 */
using UnityEngine;
using System.Collections.Generic;
using EduUtils.GameUtil;
using EduUtils.Common;

public class GiftQuestion : MonoBehaviour {

	public GiftTypeNumber[] terms;
	public int[] numberSet;
	public int minRange;
	public int maxRange;
	public int badNumberToAdd;
	[ReadOnly]public int goodTotal = 1;
	int badTotal = 1;
	[ReadOnly]public List< int > badNumberList;
	[ReadOnly]public List< int > badTotalList;
	Randomizer badNumberRandom;
	public List<int> usedNumber;

	public void Question () {
		badTotalList = new List<int>();
		badNumberList = new List<int>();
		usedNumber = new List<int>();
		for (int i = 0; i < numberSet.Length; i++) {
			badNumberList.Add(numberSet[i]);
		}
		badNumberList.Add(badNumberToAdd);
		
		goodTotal = 1;
		ArrayUtils.randomize (ref terms);
		ArrayUtils.randomize (ref numberSet);
		for (int i = 0; i < terms.Length; i++) {
			if(i == 0){
				badNumberList.Remove(numberSet[i]);
				terms[i].SetNumber(numberSet[i]);
				
			}
			if(i != 0){
				// The int overload of Random.Range excludes its upper bound, so the + 1 makes
				// maxRange reachable.
				int randomNumber = Random.Range(minRange,maxRange + 1);
				terms[i].SetNumber(randomNumber);
				usedNumber.Add(randomNumber);
			}
		}
		for (int i = 0; i < terms.Length; i++) {
			goodTotal = goodTotal * terms[i].number;
		}
		badNumberRandom = new Randomizer (badNumberList, false);
	}
	public void BadQuestion(){
		badTotal = 1;
		for (int i = 0; i < usedNumber.Count; i++) {
			badTotal = badTotal * usedNumber[i];
		}
		badTotal = badTotal * badNumberList[badNumberRandom.getRandom(false)];
		badTotalList.Add (badTotal);
	}

}
