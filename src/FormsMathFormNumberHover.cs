/*
 * Makes a hover sprite blink with an endless yoyo fade of its alpha to zero and back. Stopping
 * kills the tween and restores white.
 */
using UnityEngine;
using DG.Tweening;

public class FormsMathFormNumberHover : MonoBehaviour
{
    public SpriteRenderer hoverRenderer;
    public GameObject numberHovering;
    public int askedNumber;
    public Tween colorTween;
    public bool canBeEdit = true;

    public void HoverChangeColor(bool active)
    {
        if (active)
        {
             // The null check stops repeated activation from stacking tweens. Clearing the field
             // on stop lets the next activation start a fresh one.
             if (colorTween == null)
             {
                 colorTween = hoverRenderer.DOFade(0, 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            }
            
        }
        else
        {
            if (colorTween != null)
            {
                colorTween.Kill();
                colorTween = null;
            } 
             hoverRenderer.color = Color.white;
        }
    }
}
