/*
 * Runs a matching game in which each bottle must be paired with the label that shows the same
 * child index. A click on a bottle or a label selects it and starts a blinking hover. Once both a
 * bottle and a label are selected, CheckLevel compares them: a match moves the label under its
 * bottle, and a mismatch costs a life. When every bottle is matched, LoadLevel ends the game or
 * starts a fade, and the fade reaching VISIBLE calls PutQuestion to shuffle again. tempBottle,
 * tempLabel, lastTweenTarget and hoverTweenList form shared selection state that DoHover and
 * ChangeColor keep in step.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.GameUtil;
using DG.Tweening;
using EduUtils.Sound;
using System.Collections.Generic;
using EduUtils.Visual.FadeScreen;

public class BottleVolumeGameManager : CusomGameScript
{
    /// <summary>
    /// Starts at 1 each question and goes up by one with each match. It is also the sorting order
    /// given to the matched label, so later matches draw over earlier ones. The question ends once
    /// it exceeds bottles.Length.
    /// </summary>
    [ReadOnly] public int currentQuestion = 1;

    public LifeHUD life;

    public AudioClip goodFX;
    public AudioClip badFX;

    public Transform[] labelsInitPos;

    public ObjectSequence[] labels;
    public ObjectSequence[] bottles;

    public ObjectSequence bottle;

    [ReadOnly]
    public ObjectSequence tempLabel, tempBottle;
    private ObjectSequence lastTweenTarget;

    /// <summary>
    /// One Randomizer per bottle type, indexed by the bottle's child index, that picks a skin child
    /// for that type.
    /// </summary>
    private List<Randomizer> bottlesSkinList = new List<Randomizer>();
    private List<Randomizer> labelVolumeRandList = new List<Randomizer>();
    private List<Tween> hoverTweenList = new List<Tween>();
    /// <summary>
    /// Bottles and labels already matched in this question; clicks on them are ignored.
    /// </summary>
    private List<ObjectSequence> goodObjectClick;

    private FadeScreen fadeScreen;
	public int toAsk;
    [ReadOnly]
    public int asked;

    private bool canClick;

    private SoundManager sManager;
    private SoundClip goodFXClip, badFXClip;


    void Start()
    {

        fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Foreground9");
        fadeScreen.FadeEvent += doFadeScreen;

        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        for (int i = 0; i < labels.Length; i++)
        {
            Randomizer r = new Randomizer(labels[0].children[i].GetComponent<BottleVolumeLabel>().number.children);
            labelVolumeRandList.Add(r);
        }
        for (int i = 0; i < bottles.Length; i++)
        {
            // Takes the i-th child of the first bottle sequence, so bottles[0] needs at least
            // bottles.Length children, each carrying an ObjectSequence of skins.
            Randomizer r = new Randomizer(bottles[0].children[i].GetComponent<ObjectSequence>().children);
            bottlesSkinList.Add(r);
        }

        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += doLabelClick;
        }

        for (int i = 0; i < bottles.Length; i++)
        {
            bottles[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += doBottleClick;
        }

        PutQuestion();
    }
    void doFadeScreen(FadeScreen target, FadeState state)
    {
        if (state == FadeState.VISIBLE)
        {
            PutQuestion();
        }
    }

    void doBottleClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            if (canClick)
            {
                if (goodObjectClick.Contains(target))
                {
                    return;
                }

                // Clicking the selected bottle again stops its blink through DoHover and deselects
                // it.
                if (tempBottle == target)
                {
                    DoHover(tempBottle);
                    tempBottle = null;
                    return;
                }
                // Selecting another bottle replaces the old selection; DoHover stops the previous
                // blink before starting the new one.
                tempBottle = target;
                DoHover(tempBottle);
                if (tempLabel != null)
                {
                    CheckLevel();
                }
            }
        }
    }

    void doLabelClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {

            if (canClick)
            {
                if (goodObjectClick.Contains(target))
                {
                    return;
                }
                if (tempLabel == target)
                {
                    DoHover(tempLabel);
                    tempLabel = null;
                    return;
                }
                tempLabel = target;
                DoHover(tempLabel);
                if (tempBottle != null)
                {
                    CheckLevel();
                }
            }
        }
    }
    void CheckLevel()
    {
        // lastTweenTarget is the object selected just before this check, so this call only
        // restores its alpha and clears the hover.
        DoHover(lastTweenTarget);
        bool goodPut = false;
        // A pair matches when bottle and label show the same child index, for example bottle child
        // 2 with label child 2.
        if (tempBottle.CurrentChildIndex == tempLabel.CurrentChildIndex)
        {

            // Raising the sorting order to currentQuestion draws this label above labels matched
            // earlier.
            tempLabel.GetCurrentSavedComponent<BottleVolumeLabel>().SetOrderInLayer(currentQuestion);
            goodObjectClick.Add(tempBottle);
            goodObjectClick.Add(tempLabel);
            sManager.Play(goodFXClip);

            // The label is placed 0.2 units below the bottle's centre.
            Vector3 targetPos = new Vector3(tempBottle.transform.position.x, tempBottle.transform.position.y - 0.2f);

            tempLabel.transform.DOMove(targetPos, 1).SetEase(Ease.Linear);




            Debug.Log("Good");
            currentQuestion++;
            goodPut = true;

        }
        else
        {
            sManager.Play(badFXClip);
            Debug.Log("Bad");
            //Logica de Bad        
            if (life.decreaseLifes() <= 0)
            {

                Debug.Log("End Game Bad");
                canClick = false;
                // Apelam doar daca s-a terminat numărul de vieți
                die(0);
                return;
            }

        }
        tempBottle = null;
        tempLabel = null;
        // After every bottle is matched, currentQuestion is one past the count; with three bottles
        // it is 4 after three matches.
        if (currentQuestion > bottles.Length)
        {
            canClick = false;
            Invoke("LoadLevel", 1.75f);
        }
        else
        {
            // Timp pentru șters click/userinput, să nu deranjeze utilizator la schimbarea întrebării
            canClick = false;
            // After a match, input stays closed for 1 s, the length of the label's move.
            Invoke("WaitToCanClick", goodPut ? 1f : 0);
        }

    }
    void LoadLevel()
    {
        if (asked >= toAsk)
        {
            Debug.Log("End Game Good");
            die(1);
        }
        else
        {
            fadeScreen.FadeInOut(.7f, .5f);
        }
    }

    void WaitToCanClick()
    {
        canClick = true;
    }

    void PutQuestion()
    {
        asked++;
        currentQuestion = 1;
        goodObjectClick = new List<ObjectSequence>();
        // Bottle types are drawn from the children of bottles[0]; the same Randomizer serves every
        // bottle in the loop.
        Randomizer r = new Randomizer(bottles[0].children);
        for (int i = 0; i < bottles.Length; i++)
        {
            bottles[i].setCurrentChildIndex(r.getRandom());
            // The skin is drawn from the Randomizer for the bottle's type and set on that type's
            // nested ObjectSequence.
            bottles[i].GetCurrentSavedComponent<ObjectSequence>().setCurrentChildIndex(bottlesSkinList[(int)bottles[i].CurrentChildIndex].getRandom());
        }

        Randomizer rand = new Randomizer(labels[0].children);
        for (int i = 0; i < labels.Length; i++)
        {
            // Labels go back to fixed anchors because matched labels were moved under bottles.
            labels[i].transform.position = labelsInitPos[i].transform.position;
            labels[i].setCurrentChildIndex(rand.getRandom());
            BottleVolumeLabel b = labels[i].GetCurrentSavedComponent<BottleVolumeLabel>();
            b.number.setCurrentChildIndex(0);
            b.text.setCurrentChildIndex(0);
        }

        // Input opens at once, since no move has to finish first.
        canClick = true;
    }
    /// <summary>
    /// Toggles the blink. Called with the current lastTweenTarget, it only restores that object's
    /// alpha and clears the hover. Called with any other target, it restores the previous object
    /// and then starts an endless yoyo fade on each child sprite of the target, delayed by the time
    /// the restore takes. So only the most recent selection blinks.
    /// </summary>
    void DoHover(ObjectSequence target)
    {
        if (lastTweenTarget == target)
        {
            ChangeColor();
            lastTweenTarget = null;
        }
        else
        {
            float a = ChangeColor();
            SpriteRenderer[] s = target.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer tr in s)
            {
                Tween animatorFade = tr.DOFade(0, 1).SetEase(Ease.Linear).SetDelay(a).SetLoops(-1, LoopType.Yoyo);
                hoverTweenList.Add(animatorFade);
            }
            lastTweenTarget = target;
        }
    }
    /// <summary>
    /// Kills every running hover tween and fades lastTweenTarget's sprites back to alpha 1 over a
    /// time equal to their missing alpha; alpha 0.4, for example, fades back in 0.6 s. It returns
    /// the time of the last sprite processed, or 0 when no tween was running.
    /// </summary>
    float ChangeColor()
    {
        float a = 0;
        if (hoverTweenList.Count != 0)
        {
            for (int i = 0; i < hoverTweenList.Count; i++)
            {
                hoverTweenList[i].Kill();
            }
            SpriteRenderer[] ss = lastTweenTarget.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sr in ss)
            {
                a = (1.0f - sr.color.a);
                sr.DOFade(1, a).SetEase(Ease.Linear);
            }
        }
        hoverTweenList.Clear();
        return a;
    }

}
