/*
 * Runs a round-based quiz in which an animal walks to the middle and the player picks the label
 * whose unit suits its weight. Start registers the sounds, the fade screen and the label clicks,
 * and then PutQuestion gives every label the animal's weight and a random unit text, marking the
 * matching labels good. A good click fades the other labels, plays effects and walks the animal
 * off. LoadLevel then either ends the game or starts a fade, and the fade reaching VISIBLE calls
 * PutQuestion again. A wrong click costs a life and drops that label, and canClick blocks input
 * between these steps.
 */
using UnityEngine;
using DG.Tweening;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.GameUtil;
using System.Collections.Generic;
using EduUtils.Sound;
using EduUtils.Visual.FadeScreen;

public class AnimaleWeightGameManager : CusomGameScript
{

    public LifeHUD life;

    public AudioClip goodFX;
    public AudioClip badFX;

    public Transform left;
    public Transform middle;
    public Transform right;

    public AnimalWeightLabel[] labels;

    public ObjectSequence text;

    public ObjectSequence animal;

    public ParticleSystem bubbleFX;
    public Transform bubblePos;

    private Randomizer animalRandom;
    private Randomizer textRandom;

    private AnimaleWeightAnimal animalScript;


    /// <summary>
    /// Start position of each label, in the order of labels; PutQuestion restores these because
    /// wrong labels are moved off screen.
    /// </summary>
    private List<Vector3> labelInitPos = new List<Vector3>();
    private AnimalWeightLabel goodLabel;
    private FadeScreen fadeScreen;
    /// <summary>
    /// Labels already clicked wrongly in this question, recreated in PutQuestion, so clicking the
    /// same wrong label again costs no extra life.
    /// </summary>
    private List<AnimalWeightLabel> badClickList;
	/// <summary>
	/// Questions to ask; asked is counted up in PutQuestion, and LoadLevel ends the game once asked
	/// reaches toAsk.
	/// </summary>
	public int toAsk;
    [ReadOnly]
    public int asked;

    private bool canClick;

    private SoundManager sManager;
    private SoundClip goodFXClip, badFXClip;



    // Use this for initialization
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Foreground9");
        fadeScreen.FadeEvent += doFadeScreen;

        foreach (AnimalWeightLabel a in labels)
        {
            labelInitPos.Add(a.transform.position);
            a.gameObject.AddComponent<AnimalWeightLabelEvent>().MouseEvent += doLabelClick;
        }
        animalRandom = new Randomizer(animal.children, false);
        PutQuestion();

    }

    void doFadeScreen(FadeScreen target, FadeState state)
    {
        if (state == FadeState.VISIBLE)
        {
            PutQuestion();
        }
    }

    void doLabelClick(AnimalWeightLabel target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            if(canClick)
            {
                if(badClickList.Contains(target))
                {
                    return;
                }
                if (target.good)
                {
                    // Input is closed at once so further clicks cannot score again while the
                    // animal leaves.
                    canClick = false;
                    for (int i = 0; i < labels.Length; i++)
                    {
                        if(labels[i] != target)
                        {
                            labels[i].DoFadeBadButton();
                        }
                    }
                    sManager.Play(goodFXClip);
                    Debug.Log("Good");


                    Instantiate(bubbleFX, bubblePos.position, Quaternion.identity);
                    // Clears the flag on the chosen label; SetGoodLabel only ever sets flags to
                    // true.
                    target.good = false;

                    // The animal leaves toward the side opposite the one it entered from, after a
                    // one-second delay, and LoadLevel runs when the move ends.
                    animal.transform.DOMove(animalScript.right ? left.transform.position : right.transform.position, 1).SetEase(Ease.Linear).SetDelay(1).OnComplete(LoadLevel);


                }
                else
                {
                    badClickList.Add(target);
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
                    // The wrong label drops to y -8; PutQuestion moves it back to its start
                    // position.
                    target.transform.DOMoveY(-8f, 0.5f).SetEase(Ease.Linear);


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
            // When the fade screen reports VISIBLE, doFadeScreen calls PutQuestion, so the next
            // question is set up behind the fade.
            fadeScreen.FadeInOut(.7f, .5f);
        }

        
    }
    void PutQuestion()
    {
        asked++;
        badClickList = new List<AnimalWeightLabel>();
        animal.setCurrentChildIndex(animalRandom.getRandom());
        animalScript = animal.GetCurrentSavedComponent<AnimaleWeightAnimal>();
        // A new text Randomizer is made each question and supplies the unit text child for every
        // label.
        textRandom = new Randomizer(text.children);

        int weightAnimal = animalScript.weight;

        animal.transform.position = animalScript.right ? right.transform.position : left.transform.position;

        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].transform.position = labelInitPos[i];
            labels[i].ResetButton();
            labels[i].text.setCurrentChildIndex(textRandom.getRandom());
            // Every label shows the same weight, so only the unit text tells the labels apart.
            labels[i].SetNumber(weightAnimal);
        }


        SetGoodLabel();

        float delay = 0;
        // The first question starts moving at once; later ones wait 0.7 s, the same as the fade-in
        // time given to FadeInOut.
        if (asked != 1)
        {
            delay = .7f;
        }

        // canClick turns true only when the animal reaches the middle.
        animal.transform.DOMove(middle.transform.position, 1).SetEase(Ease.Linear).SetDelay(delay).OnComplete(WaitToCanClick);

    }

    void WaitToCanClick()
    {
        canClick = true;
    }

    /// <summary>
    /// Maps the unit flags to a text child index, checked in the order g → 0, kg → 1, t → 2, with 0
    /// when no flag is set. Every label whose current text child has that index is marked good; for
    /// example, an animal with kg set marks each label showing text child 1.
    /// </summary>
    void SetGoodLabel()
    {
        int wantedTextIndex = 0;
        if(animalScript.g)
        {
            wantedTextIndex = 0;
        }
        else if(animalScript.kg)
        {
            wantedTextIndex = 1;
        }
        else if(animalScript.t)
        {
            wantedTextIndex = 2;
        }


        for (int i = 0; i < labels.Length; i++)
        {
            if(labels[i].text.CurrentChildIndex == wantedTextIndex)
            {
                labels[i].good = true;
            }
        }
    }
}
