/*
 * Pairs a sign display with a chair. SetSign shows a child index and stores it in number. SetChair
 * either hides this object and shows the chair, or does the reverse. The chair's own sign display
 * is hidden in both cases.
 */
using UnityEngine;
using EduUtils.Visual;

public class ChairSign : MonoBehaviour {
    public ObjectSequence sign;
    public ChairSign chair;
    public int minRange;
    public int maxRange;
    public  bool haveChair;
    [ReadOnly] public int number;

    public void SetSign(int index){
        sign.setCurrentChildIndex(index);
        number = index;
    }
    
    public void SetChair(bool active){
        
        if (active) {
            
            gameObject.SetActive(false);
            chair.gameObject.SetActive(true);
            chair.sign.gameObject.SetActive(false);
            
        }
        else{
            
            gameObject.SetActive(true);
            chair.gameObject.SetActive(false);
            chair.sign.gameObject.SetActive(false);
        }
        
    }
    
    
}
