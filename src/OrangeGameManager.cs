/*
 * Runs a click-to-answer quiz. PutQuestion fills the question numbers, resets the answers and
 * shows the hover for the first answer, then button clicks are matched against the current answer.
 * A correct click reveals that answer and advances past skipped ones; a wrong click costs a life.
 * After the last answer, LoadLevel either ends the game with die(1) or fades the screen, and the
 * fade's OUT event calls PutQuestion for the next round.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EduUtils.Visual.FadeScreen;
using EduUtils.Sound;
using EduUtils.Events;
using EduUtils.Visual;

public class OrangeGameManager : CusomGameScript
{

    public EduUtils.GameUtil.LifeHUD life;

    public AudioClip goodFX;
    public AudioClip badFX;

    public AppleNumber[] questionNumbers;
    public AppleQuestion question1;

    public AppleNumber[] asnwers;

    public ObjectSequence[] buttons;
    public ObjectSequence[] hovers;

    [ReadOnly]
    public int currentAnswer;
    /// <summary>
    /// Gates every click; it is false while a round is ending or the game is lost, and true again
    /// once PutQuestion has set up the next round.
    /// </summary>
    bool canClick;

    FadeScreen fadeScreen;

    [ReadOnly]
    public int asked;
    public int toAsk;


    SoundManager sManager;
    SoundClip goodFXClip, badFXClip;

    /// <summary>
    /// Wrong buttons already clicked for the current answer; a repeat click on one is ignored, so
    /// each costs at most one life, and the list is cleared on a correct answer.
    /// </summary>
    List<ObjectSequence> badClick = new List<ObjectSequence>();

    AudibleSound badSound;

    private void Start()
    {
        SoundManager.reset();

        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Foreground9");
        // Only the OUT state is handled: it loads the next question, which is how LoadLevel's
        // FadeInOut leads to a new round.
        fadeScreen.FadeEvent += doFadeScreen;

        foreach (ObjectSequence o in buttons)
        {
            o.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += doButtonClick;
        }

        PutQuestion();
    }

    void doFadeScreen(FadeScreen target, FadeState state)
    {
        switch (state)
        {
            case FadeState.OUT:
                PutQuestion();
                break;
        }
    }

    void doButtonClick(ObjectSequence target, EduUtils.Events.MouseEventType type)
    {
        switch (type)
        {
            case EduUtils.Events.MouseEventType.MOUSE_DOWN:
                if (canClick)
                {
                    // Buttons are matched by the child index they display, not by identity, so any
                    // button showing the same child counts as correct.
                    if (asnwers[currentAnswer].number.CurrentChildIndex == target.CurrentChildIndex)
                    { //raspuns corect
                        badClick.Clear();
                        // The tween id is the child index, so a scale bounce already running for
                        // that index is not stacked; the yoyo with two loops grows to 1.4 and
                        // returns to its starting scale.
                        if (!DOTween.IsTweening(target.CurrentChildIndex))
                            target.transform.DOScale(Vector3.one * 1.4f, 0.5f)
                                .SetEase(Ease.Linear)
                                .SetLoops(2, LoopType.Yoyo)
                                .SetId(target.CurrentChildIndex);
                        sManager.Play(goodFXClip);
                        Debug.Log("good");
                        asnwers[currentAnswer].gameObject.SetActive(true);
                        hovers[currentAnswer].gameObject.SetActive(false);
                        asnwers[currentAnswer].number.CurrentChild.GetComponent<SpriteRenderer>().DOFade(1, 1).SetEase(Ease.Linear);

                        // Skips answers flagged skip. With four answers, currentAnswer 1 and
                        // answers 2 and 3 skipped, the loop reaches 3, sees that 4 is past the end
                        // and schedules LoadLevel. If only answer 2 is skipped, the loop stops at
                        // 2 and the increment below lands on 3.
                        if (currentAnswer < asnwers.Length - 1) //daca e skip peste raspunsuri
                        {
                            while (asnwers[currentAnswer + 1].skip)
                            {
                                currentAnswer++;
                                if (currentAnswer + 1 >= asnwers.Length) //sfarsit joc
                                {
                                    canClick = false;
                                    // Invoke looks LoadLevel up by name, so renaming that method
                                    // stops this call from running.
                                    Invoke("LoadLevel", 1.5f);
                                    return;
                                }
                            }
                        }

                        currentAnswer++;
                        if (currentAnswer >= asnwers.Length) //sfarsit joc
                        {
                            canClick = false;
                            Invoke("LoadLevel", 1.5f);
                        }
                        else
                            hovers[currentAnswer].gameObject.SetActive(true);
                        
                    }
                    else
                    { //raspuns gresit
                        if (badClick.Contains(target))
                            return;
                        badClick.Add(target);
                        if (badSound != null)
                            badSound.Stop();
                        badSound = sManager.Play(badFXClip);
                        if (!DOTween.IsTweening(target.CurrentChildIndex))
                            target.transform.DOScale(Vector3.one * 0.6f, 0.5f)
                                .SetEase(Ease.Linear)
                                .SetLoops(2, LoopType.Yoyo)
                                .SetId(target.CurrentChildIndex);
                        // Switches the current hover to child 1; PutQuestion sets every hover back
                        // to child 0.
                        hovers[currentAnswer].setCurrentChildIndex(1);
                        Debug.Log("bad");
                        TakeLife();
                    }
                }
                break;
        }
    }

    void TakeLife()
    {
        // decreaseLifes returns the lives left; at zero or below, clicks stop and the game ends
        // with die(0).
        if (life.decreaseLifes() <= 0)
        {
            Debug.Log("End Game Bad");
            canClick = false;
            die(0);
        }
    }

    void LoadLevel()
    {
        // asked is incremented in PutQuestion, so with toAsk 3 the game ends after the third
        // question is answered.
        if (asked >= toAsk)
        {
            Debug.Log("End Game Good");
            die(1);
        }
        else
        fadeScreen.FadeInOut(0.7f,0.5f);
    }

    void PutQuestion()
    {
        asked++;

        for (int i=0; i< asnwers.Length; i++)
        {
            asnwers[i].gameObject.SetActive(false);
            asnwers[i].skip = false;
        }
        currentAnswer = 0;

        for (int i = 0; i < questionNumbers.Length; i++)
        {
            questionNumbers[i].PutNumber(questionNumbers[i].minNumber, questionNumbers[i].maxNumber);
        }
        question1.Init();

        // Alpha is set to 0 first so the following one-second fade always starts from invisible.
        MakeQuestionInvizible(question1);
        MakeQuestionVisible(question1);

        for (int i = 0; i < hovers.Length; i++)
        {
            hovers[i].gameObject.SetActive(false);
            hovers[i].setCurrentChildIndex(0);
        }
        hovers[currentAnswer].gameObject.SetActive(true);
        canClick = true;
    }

    void MakeQuestionVisible(AppleQuestion question)
    {
        SpriteRenderer[] srs = question.GetComponentsInChildren<SpriteRenderer>();
        foreach (var sr in srs)
        {
            sr.DOFade(1,1).SetEase(Ease.Linear);
        }
    }

    void MakeQuestionInvizible(AppleQuestion question)
    {
        SpriteRenderer[] srs = question.GetComponentsInChildren<SpriteRenderer>();
        foreach (var sr in srs)
        {
            sr.color = new Color(1,1,1,0);
        }
    }
}
