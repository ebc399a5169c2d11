/*
 * Runs a division exercise. Each round shows a randomly chosen level, builds a dividend that
 * divides evenly by the divisor, and lets the player enter answer digits slot by slot with number
 * buttons, an eraser and a check button. PutQuestion prepares a round and fills
 * correctAnswersIndex, and the handlers keep playerInput, currentAnswer and the hover markers in
 * step. A correct check plays a star effect and later calls LoadLevel, which calls die(1) once
 * asked reaches toAsk or otherwise fades the screen. The fade's INVISIBLE state starts the next
 * PutQuestion. A wrong check costs a life, and at zero lives die(0) is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual.FadeScreen;
using DG.Tweening;
using EduUtils.Sound;
using EduUtils;

public class ImpartiriiGameManager : CusomGameScript
{
    public LifeHUD life;
    public AudioClip clickFX;
    public AudioClip goodFX;
    public AudioClip badFX;
    public GameObject[] levelsGameObject;
    public ImpartiriiLevels[] levels;
    public GameObject eraser;
    public GameObject checkButton;
    public Transform starSpawnPos;
    public ParticleSystem starFX;
    public ObjectSequence[] buttons;
    [ReadOnly]
    public List<int> correctAnswersIndex = new List<int>();
    [ReadOnly]
    public List<int> playerInput = new List<int>();
    [ReadOnly]
    public int currentAnswer;
    /// <summary>
    /// Gates every handler, hover scaling included. It is false while a solved round waits for the
    /// next one and after a lost game.
    /// </summary>
    private bool canClick;
    [ReadOnly]
    public float total;
    [ReadOnly]
    public int levelIndex;
    private Randomizer levelRandom;
    /// <summary>
    /// LoadLevel compares asked against this to decide when the game ends.
    /// </summary>
    public int toAsk;
    [ReadOnly]
    public int asked;

    private SoundManager sManager;
    private SoundClip clickFXClip;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private AudibleSound badSound;
    private AudibleSound clickSound;

    /// <summary>
    /// Digits from the last check, used to skip a check whose input has not changed.
    /// </summary>
    private int[] lastInput = new int[0];
    private FadeScreen fadeScreen;

    // Use this for initialization
    void Start ()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        clickFXClip = sManager.addSound(clickFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Foreground9");
        fadeScreen.FadeEvent += doFadeScreen;

        // The randomizer's index selects from both levelsGameObject and levels, so the two arrays
        // must line up.
        levelRandom = new Randomizer(levelsGameObject, false);
        foreach (var item in buttons)
        {
            item.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += doButtonClick;
        }
        eraser.AddComponent<MouseEventSystem>().MouseEvent += doEraserClick;
        checkButton.AddComponent<MouseEventSystem>().MouseEvent += doCheckProblem;
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;

        // The first question is put directly, with no fade.
        PutQuestion();
    }

    void doFadeScreen(FadeScreen target, FadeState state)
    {
        // Only the INVISIBLE state starts the next question; other fade states are ignored.
        if (state == FadeState.INVISIBLE)
        {
            PutQuestion();
        }
    }

    void LoadLevel()
    {
        // PutQuestion increments asked, so with toAsk 5 the game ends right after the fifth round
        // is solved.
        if (asked >= toAsk)
        {
            sManager.Play(goodFXClip);
            Debug.Log("End game good");
            die(1);
            return;
        }
        fadeScreen.FadeInOut(0.7f, 0.5f);
    }

    void doCheckProblem(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick)
        {
            // Checking happens only when every slot is filled; otherwise it only logs.
            if (correctAnswersIndex.Count == playerInput.Count)
            {
                // This flag turns true when the input differs from the last checked input.
                bool inputChanged = false;
                // This keeps lastInput the length of playerInput and records the current digits
                // while noting any difference. Pressing check again with the same digits does
                // nothing and costs no life.
                Array.Resize(ref lastInput, playerInput.Count);

                for (int i = 0; i < lastInput.Length; i++)
                {
                    if (!inputChanged && lastInput[i] != playerInput[i])
                    {
                        inputChanged = true;
                    }

                    lastInput[i] = playerInput[i];
                }

                if (!inputChanged)
                {
                    return;
                }

            
                int goodAnswersCount = 0;
                target.transform.localScale = Vector3.one * 0.6f;
                // Each wrong slot shows its bad hover and each right slot clears it, so the player
                // sees which digits to change.
                for (int i = 0; i < correctAnswersIndex.Count; i++)
                {
                    if (correctAnswersIndex[i] == playerInput[i])
                    {
                        goodAnswersCount++;
                        levels[levelIndex].badHovers[i].SetActive(false);
                    }
                    else
                    {
                        levels[levelIndex].badHovers[i].SetActive(true);
                    }

                }

                if (goodAnswersCount == correctAnswersIndex.Count)
                {
                    sManager.Play(goodFXClip);
                    // canClick stays false until PutQuestion sets it again, which blocks input
                    // during the delay and the fade.
                    canClick = false;
                    Instantiate(starFX, starSpawnPos.position, Quaternion.identity);
                    Invoke("LoadLevel", 1.5f);

                }
                else 
                {
                    // Stopping the previous bad sound keeps rapid wrong checks from overlapping.
                    if (badSound != null)
                    {
                        badSound.Stop();
                    }
                    badSound = sManager.Play(badFXClip);
                    // The value returned by decreaseLifes is treated as lives left; zero or below
                    // ends the game.
                    if (life.decreaseLifes() <= 0)
                    {
                        Debug.Log("End game bad");

                        die(0);
                        canClick = false;
                        return;
                    }

                }
            }
            else
            {
                Debug.Log("Empty spot");
            }  
        }

        if (type == MouseEventType.ENTER && canClick)
        {
            target.transform.localScale = Vector3.one * 0.8f;
        }
        if (type == MouseEventType.EXIT && canClick)
        {
            target.transform.localScale = Vector3.one * 0.6f;
        }

    }

    void doEraserClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick)
        {
            if (clickSound != null)
            {
                clickSound.Stop();
            }
            clickSound = sManager.Play(clickFXClip);

            // Erases the last digit. With three slots and currentAnswer 2, the hover on slot 2 is
            // hidden and currentAnswer becomes 1. Slot 1 then loses its bad marker, input and
            // digit, and its hover is shown. With all three filled (currentAnswer 3) there is no
            // slot 3 hover, hence the count check.
            if (currentAnswer > 0)
            {
                if (correctAnswersIndex.Count > currentAnswer)
                {
                    levels[levelIndex].hovers[currentAnswer].SetActive(false); 
                }
                
                currentAnswer--;
                levels[levelIndex].badHovers[currentAnswer].SetActive(false);
                playerInput.RemoveAt(currentAnswer);
                levels[levelIndex].asnwers[currentAnswer].gameObject.SetActive(false);
                levels[levelIndex].hovers[currentAnswer].SetActive(true);
                // Any erase leaves a slot empty, so the check button stays hidden until every slot
                // is filled again.
                if (checkButton.activeInHierarchy)
                {
                    checkButton.gameObject.SetActive(false);
                }
            }   
            else
            {
                Debug.Log("Can't erase");
            }

        }

        if (type == MouseEventType.ENTER && canClick)
        {
            target.transform.localScale = Vector3.one * 1.3f;
        }
        if (type == MouseEventType.EXIT && canClick)
        {
            target.transform.localScale = Vector3.one * 1;
        }
    }
    void doButtonClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick)
        {
            if (clickSound != null)
            {
                clickSound.Stop();
            }
            clickSound = sManager.Play(clickFXClip);

            if (currentAnswer < correctAnswersIndex.Count)
            {

                // The button's child index is taken as the entered digit.
                int number = (int)target.CurrentChildIndex;
                playerInput.Add(number);
                levels[levelIndex].asnwers[currentAnswer].SetNumber(number);
                levels[levelIndex].asnwers[currentAnswer].gameObject.SetActive(true);
                currentAnswer++;

                // Moves the hover to the next empty slot; after the last slot no hover stays
                // shown.
                if (currentAnswer < correctAnswersIndex.Count)
                {
                    levels[levelIndex].hovers[currentAnswer].SetActive(true);
                    levels[levelIndex].hovers[currentAnswer - 1].SetActive(false);
                }
                else
                {
                    levels[levelIndex].hovers[currentAnswer - 1].SetActive(false);
                }

                // The check button appears only once every slot holds a digit.
                if (correctAnswersIndex.Count == playerInput.Count)
                {
                    checkButton.SetActive(true);
                }
            }
            else
            {
                Debug.Log("Can't add");
            }
        }

        if (type == MouseEventType.ENTER && canClick)
        {
            // Scales the parent, so the whole button grows on hover.
            target.transform.parent.localScale = Vector3.one * 1.3f;
        }
        if (type == MouseEventType.EXIT && canClick)
        {
            target.transform.parent.localScale = Vector3.one * 1f;
        }
    }

    void PutQuestion()
    {
        asked++;
        // Hides the previous level before picking. On the first call levelIndex is 0, so level 0
        // is hidden.
        levelsGameObject[levelIndex].SetActive(false);
        // When the randomizer has no numbers left it is reset so picking can go on.
        if (!levelRandom.randomRule.hasNumbersLeft())
        {
            levelRandom.randomRule.Reset();
        }
        levelIndex = levelRandom.getRandom();
        levelsGameObject[levelIndex].SetActive(true);
        // The first dividend digit and the divisor are random within each object's own minNumber
        // and maxNumber.
        levels[levelIndex].questionNumbersTerm1[0].PutNumberRandom(levels[levelIndex].questionNumbersTerm1[0].minNumber, levels[levelIndex].questionNumbersTerm1[0].maxNumber);
        levels[levelIndex].questionNumbersTerm2.PutNumberRandom(levels[levelIndex].questionNumbersTerm2.minNumber, levels[levelIndex].questionNumbersTerm2.maxNumber);

        // Second dividend digits are tried until the two joined digits divide evenly by the
        // divisor; CheckNumbers returns true while a remainder is left. With first digit 4 and
        // divisor 3, 41 or 43 repeats the loop and 42 ends it, giving total 14.
        int deimpartit;
        Randomizer numbers = new Randomizer(levels[levelIndex].questionNumbersTerm1[1].minNumber, levels[levelIndex].questionNumbersTerm1[1].maxNumber);
        do
	    {
		    int number = numbers.getRandom();
            levels[levelIndex].questionNumbersTerm1[1].number.setCurrentChildIndex(number);
            levels[levelIndex].questionNumbersTerm1[1].currentNumber = number;
            deimpartit = ComposeNumber(levels[levelIndex].questionNumbersTerm1[0].currentNumber, number);
	    } while (CheckNumbers(deimpartit, levels[levelIndex].questionNumbersTerm2.currentNumber));
        // Integer division, exact because the loop only exits on a zero remainder.
        total = deimpartit / levels[levelIndex].questionNumbersTerm2.currentNumber;
        // The level may have been shown before: Init marks the skipped slots anew.
        for (int i = 0; i < levels[levelIndex].asnwers.Length; i++)
        {
            levels[levelIndex].asnwers[i].skip = false;
        }
        levels[levelIndex].question.Init();
        currentAnswer = 0;
        // Input starts at slot 0, so its hover is shown.
        levels[levelIndex].hovers[currentAnswer].SetActive(true);
        correctAnswersIndex.Clear();
        playerInput.Clear();
        // Every slot starts hidden until the player fills it. Only slots not marked skip become
        // expected digits, in slot order.
        for (int i = 0; i < levels[levelIndex].asnwers.Length; i++)
        {
            levels[levelIndex].asnwers[i].gameObject.SetActive(false);
            if (!(levels[levelIndex].asnwers[i].skip))
            {
                correctAnswersIndex.Add(levels[levelIndex].asnwers[i].currentNumber);
            }
        }
        checkButton.gameObject.SetActive(false);
        // lastInput is sized to the new answer and zeroed, so the first check compares against
        // zeros.
        Array.Resize(ref lastInput, correctAnswersIndex.Count);
        for (int i = 0; i < lastInput.Length; i++)
        {
            lastInput[i] = 0;
        }
        canClick = true;
    }

    /// <summary>
    /// Returns true when a remainder is left, which keeps the do-while going: 43 and 3 give true,
    /// 42 and 3 give false. A divisor of 0 throws.
    /// </summary>
    bool CheckNumbers(int deimpartit, int impartitor)
    {
        bool check = false;
        if (deimpartit % impartitor == 0)
        {
            check = true;
        }
        return !check;
    }

    /// <summary>
    /// Joins the decimal strings, so 4 and 2 give 42, and 12 and 5 give 125. The result must fit in
    /// an int or int.Parse throws.
    /// </summary>
    int ComposeNumber(int number1, int number2)
    {
        string first = number1.ToString();
        string second = number2.ToString();
        string final = first + second;
        int numberFinal = int.Parse(final);
        return numberFinal;
    }
}
