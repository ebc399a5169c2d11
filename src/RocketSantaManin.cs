/*
 * Runs the gift-collecting game around fresh level copies. It registers the sound clips, then
 * builds a Map instance from the template, points the camera at its flier and listens to its
 * events. Each collected gift raises the shown count, and reaching ToCollect's number destroys the
 * level and reports a win. Closing the shop restarts with a new level copy and a zeroed count,
 * calling jetPack.Upgrade each time.
 */
using UnityEngine;
using DG.Tweening;
using EduUtils.Visual;
using EduUtils.Events;
using UnityEngine.Events;
using EduUtils.Sound;

public class RocketSantaManin : CusomGameScript
{
    public ObjectSequenceNumberDisplay ToCollect;
    public ObjectSequenceNumberDisplay Collected;
    public Map map;
    public FollowerCam cam;
    public SantaShop Shop;
    public JetpackBoost jetPack;
    [ReadOnly]
    public int collectedGifts;
    private Map currentMap;
    [Header("SOUND")]
    public AudioClip boostFX;
    public AudioClip GoodFX;
    public AudioClip BadFX;
    public AudioClip launchFX;
    public AudioClip clickFX;

    private SoundManager sManager;
    private SoundClip boostFXClip;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip launchFXClip;
    private SoundClip clickFXClip;
    void Start()
    {

        SoundManager.reset();
        sManager = SoundManager.getInstance();
        boostFXClip = sManager.addSound(boostFX, "SFX");
        goodFXClip = sManager.addSound(GoodFX, "SFX");
        badFXClip = sManager.addSound(BadFX, "SFX");
        launchFXClip = sManager.addSound(launchFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        Shop.OnUpgradeCompllete += Shop_OnUpgradeCompllete;
        Shop.ButtonClickEvent += Shop_ButtonClickEvent;
        ShowMap();
    }



    void Shop_ButtonClickEvent()
    {
        sManager.Play(clickFXClip);
    }

    /// <summary>
    /// Any stop request silences every sound, not only the boost. Index 0 plays boost only if it is
    /// not already playing, so held input does not restack it; 1 and 2 play the good and bad
    /// effects, and any other index, such as the 3 sent on launch, plays the launch sound.
    /// </summary>
    void Map_SantaSoundEvent(int soundIndex, bool stop)
    {
        if(stop)
        {
            sManager.StopAll();
            return;
        }
        if(soundIndex == 0)
        {
            if(!sManager.IsPlaying(boostFXClip))
            {
                sManager.Play(boostFXClip);
            }
        }
        else if(soundIndex == 1)
        {
            sManager.Play(goodFXClip);
        }
        else if(soundIndex == 2)
        {
            sManager.Play(badFXClip);
        }
        else
        {
            sManager.Play(launchFXClip);
        }
    }

    public void StopSound()
    {
        sManager.StopAll();
    }
    void Shop_OnUpgradeCompllete()
    {
        collectedGifts = 0;
        Collected.setNumber(0);
        ShowMap();
    }

    void ShowMap()
    {
        // The previous copy is destroyed before a new one is made, so only one level is live at a
        // time.
        if (currentMap != null)
        {
            Destroy(currentMap.gameObject);
        }
        currentMap = Instantiate(map);
        currentMap.gameObject.SetActive(true);
        cam.target = currentMap.Santa.transform;
        cam.followOnY = true;
        // The camera stays off until the flier rises to y -2.5 and enables it.
        cam.enabled = false;
        currentMap.CollectEvent += CurrentMap_CollectEvent;
        currentMap.SantaSoundEvent += Map_SantaSoundEvent;
        jetPack.Upgrade();
    }

    void CurrentMap_CollectEvent()
    {
        collectedGifts += 1;
        Collected.setNumber(collectedGifts);
        if (collectedGifts >= ToCollect.currentNumber)
        {
            if (currentMap != null)
            {
                Destroy(currentMap.gameObject);
            }
            Debug.Log("END GAME GOOD!");
            die(1);
        }
    }
}
