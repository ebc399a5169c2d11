/*
 * Runs a clock-reading game. PutQuestion shows a random digital time on the ClockTimeNumber
 * digits, and the player turns the wall clock's hand. The check button compares the clock's minute
 * and ora with the target, and clicking the hand's collider switches dragging on and off. A right
 * answer ends the question, and LoadLevel either ends the game or fades, with the fade reaching
 * VISIBLE calling PutQuestion. A wrong answer costs a life unless the same wrong time was the last
 * one checked.
 */
using UnityEngine;
using DG.Tweening;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.GameUtil;
using System.Collections.Generic;
using EduUtils.Sound;
using EduUtils.Visual.FadeScreen;

public class ClockTimeGameManager : CusomGameScript
{

    public LifeHUD life;

    public AudioClip goodFX;
    public AudioClip badFX;

    public GameObject checkButton;

    public ClockTimeWallClock acMinut;
    public GameObject acMinutCollider;

    public ClockTimeNumber[] digitalNumbers;

    [ReadOnly]
    public int minute;
    [ReadOnly]
    public int ora;
    [ReadOnly]
    public int asked;
    public int toAsk;
    private bool canClick;
    private FadeScreen fadeScreen;

    private List<Randomizer> digitalNumberRandom = new List<Randomizer>();
    /// <summary>
    /// Holds entries only for digits strictly between the first and the last, so digit i uses index
    /// i - 1.
    /// </summary>
    private List<Randomizer> digitalNumberRestrictionRandom = new List<Randomizer>();

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private AudibleSound badSound;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Foreground9");
        fadeScreen.FadeEvent += doFadeScreen;

        checkButton.AddComponent<MouseEventSystem>().MouseEvent += doCheck;
        acMinutCollider.gameObject.AddComponent<MouseEventSystem>().MouseEvent += doAcMinutClick;

        for (int i = 0; i < digitalNumbers.Length; i++)
        {
            
            Randomizer r = new Randomizer(digitalNumbers[i].numbers);
            digitalNumberRandom.Add(r);

            if (i > 0  && i < digitalNumbers.Length - 1)
            {
                r = new Randomizer(digitalNumbers[i].numberWithRestriction);
                digitalNumberRestrictionRandom.Add(r);
            }
           
        }
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        PutQuestion();


    }

    /// <summary>
    /// Each click flips canMove; while canMove is set, the clock follows the mouse, and clearing it
    /// makes the clock snap and read its time.
    /// </summary>
    void doAcMinutClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            if (canClick)
            {
                if (acMinut.canMove)
                {
                    acMinut.canMove = false;
                }
                else
                {
                    acMinut.canMove = true;
                }
            }
        }
    }

    void doFadeScreen(FadeScreen target, FadeState state)
    {
        if (state == FadeState.VISIBLE)
        {
            PutQuestion();
        }
    }
    void doCheck(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            if (canClick)
            {


                // Both the minute and the hour must match; PutQuestion has already reduced ora
                // below 12 to fit the clock's reading.
                if (acMinut.minute == minute && acMinut.ora == ora)
                {
                    canClick = false;
                    acMinut.canMove = false;
                    sManager.Play(goodFXClip);
                    Debug.Log("Good");
                    Invoke("LoadLevel", 1);
                   
                }
               
                else
                {
                    // Checking the same wrong time twice in a row does nothing, so each wrong time
                    // costs one life at most.
                    if (lastMinute == acMinut.minute && acMinut.ora == lastOra)
                        return;
                    // The previous wrong sound is stopped so two of them never overlap.
                    if (badSound != null)
                        badSound.Stop();

                    badSound = sManager.Play(badFXClip);
                    Debug.Log("Bad");
                    //Logica de Bad        
                    lastMinute = acMinut.minute;
                    lastOra = acMinut.ora;
                    if(life.decreaseLifes() <= 0)
                    {

                        Debug.Log("End Game Bad");
                        canClick = false;
                        // Apelam doar daca s-a terminat numărul de vieți
                        die(0);
                    }

                }
            }
        }
    }

    void LoadLevel()
    {

        if(asked >= toAsk)
        {
            Debug.Log("End Game Good");
            die(1);
        }
        else
        {
            fadeScreen.FadeInOut(.7f, .5f);
        }
    }

    /// <summary>
    /// The last wrong time checked in this question, compared in doCheck.
    /// </summary>
    int lastMinute;
    int lastOra;



    void PutQuestion()
    {
        asked++;
        // A new question has no wrong time checked yet.
        lastMinute = -1;
        lastOra = -1;

        acMinut.ResetClock();
        string oraS = string.Empty;
        string minS = string.Empty;

        for (int i = 0; i < digitalNumbers.Length; i++)
        {
            int targetNr = 0;
            if(!digitalNumberRandom[i].randomRule.hasNumbersLeft())
            {
                digitalNumberRandom[i].randomRule.Reset();
            }
            if (digitalNumbers[i].haveRestriction)
            {
                // Restricted pools are stored one index lower than the digits they serve.
                if(!digitalNumberRestrictionRandom[i - 1].randomRule.hasNumbersLeft())
                {
                    digitalNumberRestrictionRandom[i - 1].randomRule.Reset();
                }
                // The Randomizer returns an index into the pool, and the digit shown is the pool's
                // value at that index.
                targetNr = digitalNumbers[i].numberWithRestriction[digitalNumberRestrictionRandom[i - 1].getRandom()];
            }
            else
            {
                targetNr = digitalNumbers[i].numbers[digitalNumberRandom[i].getRandom()];
            }

            // An hour tens digit of 2 restricts the ones digit to the numberWithRestriction
            // values, and any other tens digit lifts that; if the tens digit is not 2, the minute
            // tens digit after it loses its restriction.
            if (i == 0 || i == 1) // Logică doar pentru ora
            {
                if (targetNr == 2)
                {
                    if (i == 1) // actualizarea numărului nr 2 în funcție de nr 1
                    {
                        if (digitalNumbers[i - 1].number != 2)
                        {
                            digitalNumbers[i + 1].haveRestriction = false;
                        }
                    }
                    else
                    {
                        // The flag is set on the next digit before the loop reaches it, so the
                        // hour tens digit decides, in the same question, which pool the hour ones
                        // digit uses.
                        digitalNumbers[i + 1].haveRestriction = true;
                    }
                }
                else if (i == 0)
                {
                    digitalNumbers[i + 1].haveRestriction = false;
                }
            }

            digitalNumbers[i].SetNumber(targetNr);
        }
        




        // The first two digits make the hour string and the rest make the minutes; digits 1, 4, 3,
        // 5 give "14" and "35".
        for (int i = 0; i < digitalNumbers.Length; i++)
        {
            if(i < 2)
            {
                oraS += digitalNumbers[i].number.ToString();
            }
            else
            {
                minS += digitalNumbers[i].number.ToString();
            }
            
        }
        
        ora = int.Parse(oraS);

        // Converts to the clock's 12-hour range: 14 becomes 2 and 12 becomes 0.
        if(ora >= 12)
        {
            ora -= 12;
        }

        // With only two digits the minute string is empty, and the minute is taken as 0.
        if (minS.Length > 0)
        {
            minute = int.Parse(minS);
        }
        else
        {
            minute = 0;
        }

        canClick = true;
    }
}
