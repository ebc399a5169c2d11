/*
 * Fills the answer gifts for one question. Each toy gets a random child, and the toy randomizer is
 * reset once it has no numbers left. GiftQuestion produces one wrong product per extra answer. The
 * answers are then shuffled, and the right product goes into the first shuffled slot.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Common;

public class GiftAnswer : MonoBehaviour {
	
	public GiftQuestion question;
	public GiftTypeNumber[] answers;
	public ObjectSequence[] toys;
	[ReadOnly]public int goodAnswer;

	public void Answers(Randomizer toyRandom){
		for (int i = 0; i < toys.Length; i ++) {
			
			if(!toyRandom.randomRule.hasNumbersLeft()){
				
                toyRandom.randomRule.Reset();
			}
			
			toys[i].setCurrentChildIndex (toyRandom.getRandom(false));
		}
		// One wrong total per answer after the first, so slot i reads badTotalList[i - 1].
		for (int i = 0; i < answers.Length - 1; i++) {
			question.BadQuestion();
		}
		goodAnswer = question.goodTotal;
		ArrayUtils.randomize(ref answers);
		for (int i = 0; i < answers.Length; i++) {
			if(i == 0){
				answers[i].SetNumber(goodAnswer);
			}
			if(i != 0){			
			answers[i].SetNumber(question.badTotalList[i - 1]);
			}
		}
	}	
}
