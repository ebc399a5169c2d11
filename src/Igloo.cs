/*
 * Reveals a row of sprites one alpha step at a time. After a fade finishes while shapeIndex sits
 * on the last sprite, it raises GameDone once, guarded by done.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class Igloo : MonoBehaviour
{
    public SpriteRenderer[] shapeRenders;
    public int shapeIndex;

    public event UnityAction GameDone;

    [Range(0, 1)]
    public float fadeIndex = 0.25f;

    bool done;

    public void ShowShape()
    {
        float shapeFTarget = GetFadeIndex(shapeIndex);

        // A sprite already fully shown moves on: with fadeIndex 0.25, alpha 1.0 gives 1.25, so the
        // next sprite is tried.
        if (shapeFTarget > 1)
        {
            shapeIndex++;
            ShowShape();
            return;
        }

        shapeRenders[shapeIndex].DOFade(shapeFTarget, 0.5f)
                            .SetEase(Ease.Linear)
                            .OnComplete(() =>
                            {
                                CheckIglooShapes();
                            });
    }

    void CheckIglooShapes()
    {
        if (shapeIndex >= shapeRenders.Length - 1 && !done)
        {
            done = true;
            DOTween.KillAll();
            GameDone?.Invoke();
        }   
    }

    public float GetFadeIndex(int shapeIndex)
    {
        return shapeRenders[shapeIndex].color.a + fadeIndex;
    }
  
} // end class Igloo
