/*
 * Sets the sorting order of the label's current text sprite and of every number sprite, so a
 * matched label can be drawn over others.
 */
using UnityEngine;
using EduUtils.Visual;

public class BottleVolumeLabel : MonoBehaviour
{
    public ObjectSequence text;
    public ObjectSequence number;
    public void SetOrderInLayer(int index)
    {
        text.CurrentChild.GetComponent<SpriteRenderer>().sortingOrder = index;
        SpriteRenderer[] sprites = number.GetComponentsInChildren<SpriteRenderer>();
        foreach(SpriteRenderer sp in sprites)
        {
            sp.sortingOrder = index;
        }

    }
}
