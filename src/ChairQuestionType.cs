/*
 * Builds one chair question. It draws minu, sub and multi from the range of terms1[0] and a sign
 * value from the range of signs[0]. It writes these values into every term and sign display. It
 * then turns numberChair randomly chosen signWithChairs entries into chairs. When the sign is the
 * lowest value in its range, minu and sub are redrawn until minu is at least sub.
 */
using UnityEngine;
using EduUtils.Visual;
using System.Collections.Generic;
using EduUtils.GameUtil;

public class ChairQuestionType : MonoBehaviour {
   public ChairSign[] terms1;
   public ChairSign[] terms2;
   public ChairSign[] termsMultipli;
   public ChairSign[] signs;
   
   public ChairSign[] signWithChairs;
   public int numberChair;
   /// <summary>
   /// Indexes of signWithChairs entries already turned into chairs in this question.
   /// </summary>
   List<int> usedNumber;
   
   public void Question(){
       usedNumber = new List<int>();
       // Every slot first shows its sign, so chairs from an earlier question are cleared.
       for (int i = 0; i < signWithChairs.Length; i++) {
            signWithChairs[i].SetChair(false);
       }
   
       Randomizer randomterms = new Randomizer(terms1[0].minRange, terms1[0].maxRange,false);
       Randomizer randomSign = new Randomizer(signs[0].minRange, signs[0].maxRange,false);
       Randomizer randonSignWithChair = new Randomizer(signWithChairs, false);
       int minu = randomterms.getRandom(false);
       int sub = randomterms.getRandom(false);
       int multi = randomterms.getRandom(false);
       int sign = randomSign.getRandom(false);
       // Before each redraw the rule is reset and multi is passed to addBlock. Example: minu 2
       // with sub 5 is redrawn, while minu 5 with sub 2 is kept.
       if (sign == signs[0].minRange) {
           while (sub > minu) {
               randomterms.randomRule.Reset();
               randomterms.randomRule.addBlock(multi);
               minu =  randomterms.getRandom(false);
               sub =  randomterms.getRandom(false);
           }
       
       
    }
       for ( int i = 0; i < terms1.Length; i++) {
            terms1[i].SetSign(minu);
       }
       for (int i = 0; i < terms2.Length; i++) {
           terms2[i].SetSign(sub);
       }
        for (int i = 0; i < termsMultipli.Length; i++) {
            termsMultipli[i].SetSign(multi);
       }
        for (int i = 0; i < signs.Length; i++) {
            signs[i].SetSign(sign);
       }
       for (int i = 0; i < numberChair; i++) {
            
            int randomNr = randonSignWithChair.getRandom(false);
            
            // The drawn slot's chair number is compared with each chair already placed, and the
            // slot is redrawn on a match.
            for (int j = 0; j < usedNumber.Count; j++) {
                
                if (signWithChairs[usedNumber[j]].chair.number == signWithChairs[randomNr].chair.number) {
                     randomNr = randonSignWithChair.getRandom(false);
            }
            
          }
                usedNumber.Add(randomNr);
                signWithChairs[randomNr].SetChair(true);
           }
   
   }

}
