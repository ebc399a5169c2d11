/*
 * Selects the digit-count layout for a number, using children 0 to 3 for one to four digits. It
 * passes the number to that layout's GiftNumber and stores it in number, which is compared on
 * clicks. GiftTypeNumberEvent supplies the typed mouse events for it.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;


public class GiftTypeNumber : MonoBehaviour
{
    public ObjectSequence gameObjectSequence;
    [ReadOnly]
    public int number;
    public Transform starPos;
    public void SetNumber(int numberToSet)
    {
       
        if (numberToSet <= 9)
        {
            gameObjectSequence.setCurrentChildIndex(0);
        }
        if (numberToSet > 9 && numberToSet <= 99)
        {
          
            gameObjectSequence.setCurrentChildIndex(1);
        }
        if (numberToSet > 99 && numberToSet <= 999)
        {
            gameObjectSequence.setCurrentChildIndex(2);
        }
        if (numberToSet > 999 && numberToSet <= 9999)
        {
            gameObjectSequence.setCurrentChildIndex(3);
        }
        gameObjectSequence.CurrentChild.GetComponent<GiftNumber>().SetNumber(numberToSet);
        number = numberToSet;
        
    }
    

}
public class GiftTypeNumberEvent : GenericMouseEvent<GiftTypeNumber>{
}
