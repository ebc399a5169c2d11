/*
 * Runs one station: it spawns a train, picks a destination and starts the train. DoStart must run
 * first, since SpawnTrain uses the grid and station list it stores. SpawnTrain parks a hidden
 * train on the goodPoint cell and draws a different station as the destination. It then colours
 * the start button after that station's pancard. The train starts on a click or when the
 * auto-start countdown in Update runs out, and both paths go through OnStationButtonClick. Arrival
 * reaches ArrivedDone, which raises the remove and payout events.
 */
using System.Collections.Generic;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Events;
public class Station : MonoBehaviour
{
    public AudioSource explosionFX;
    public ObjectSequence button;
    public ObjectSequence Pancard;
    public ObjectSequenceNumberDisplay MoneySequence;
    public Train train;
    public bool canClick;
    [ReadOnly]
    public string direction;
    [ReadOnly]
    public GridPoint goodPoint;
    [ReadOnly]
    public GridPoint endPoint;
    /// <summary>
    /// Paid out through TrainArrivedDone when a train arrives here. It is also given to each train
    /// that starts from this station.
    /// </summary>
    public int DistributionPrice;
    [ReadOnly]
    public bool hasTrain;
    public event UnityAction<int> TrainArrivedDone;
    public event UnityAction<Train> AddTrainEvent;
    public event UnityAction<Train> RemoveTrainAxction;
    /// <summary>
    /// Counts down only while a spawned train waits and the station box is clear. A manual click
    /// does not reset it, so any leftover time carries over to the next spawn.
    /// </summary>
    float autoStartDelay;
    float fixedDelay;
    public Train spawnedTrain;

    public List<Station> OtherStations = new List<Station>();
    TrainGrid grid;
    [ReadOnly]
    public int pancardColorIndex;
    Station destStation;

    public bool canStart = true;
    BoxCollider2D stColl;

    void Start()
    {
        stColl = GetComponent<BoxCollider2D>();
        button.gameObject.SetActive(false);
        // This index doubles as the station's identity: trains and trailers compare it with their
        // destination.
        pancardColorIndex = (int)Pancard.CurrentChildIndex;
    }
    // Update is called once per frame
    void Update()
    {
        // The box is tilted 10 degrees. Any train or trailer in it makes canStart false. Other
        // hits only make it true, and with no hits at all it keeps its last value.
        Collider2D[] colliders = Physics2D.OverlapBoxAll(transform.position, new Vector2(stColl.size.x, stColl.size.y), 10);
        foreach (Collider2D hit in colliders)
        {
            if (hit.tag == "train" || hit.tag == "trailer")
            {
                canStart = false;
                break;
            }
            else
            {
                canStart = true;
            }
        }
        if (!canStart) return;

        // A destroyed Unity object compares equal to null, so hasTrain clears once the spawned
        // train is gone.
        if (spawnedTrain == null)
        {
            hasTrain = false;
        }

        if (!hasTrain) return;
        if (hasTrain && canClick && !button.gameObject.activeSelf)
        {
            button.gameObject.SetActive(true);
        }
        autoStartDelay -= Time.deltaTime;
        if (autoStartDelay <= 0)
        {
            autoStartDelay = fixedDelay;

            // Simulates a click. It starts the train only if canClick is still set. Example: with
            // startDelay 5, a train left waiting starts after about 5 s of clear time.
            OnStationButtonClick(null, MouseEventType.CLICK);
        }

    }
    public void DoStart(List<Station> stations, float startDelay, TrainGrid Grid)
    {
        grid = Grid;
        OtherStations = stations;
        autoStartDelay = startDelay;
        fixedDelay = autoStartDelay;
    }

    public void OnStationButtonClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            if (canClick)
            {
                button.gameObject.SetActive(false);
                canClick = false;
                StartTrain();
            }
        }
    }
    public void SpawnTrain(int stIndex)
    {
        hasTrain = true;
        button.gameObject.SetActive(true);
        spawnedTrain = Instantiate(train);
        if (AddTrainEvent != null)
        {
            AddTrainEvent(spawnedTrain);
        }
        // grid is indexed [x][y]. This throws if DoStart has not set it.
        spawnedTrain.transform.parent = grid[goodPoint.x][goodPoint.y].transform;
        spawnedTrain.transform.localPosition = Vector3.zero;
        // Stations whose names contain gara5 or gara6 place the train half a cell back against its
        // travel direction.
        if (name.Contains("gara5") || name.Contains("gara6"))
        {
            if (direction == "RIGHT")
            {
                spawnedTrain.transform.localPosition = new Vector3(-0.5f, 0);
            }
            else
            {
                spawnedTrain.transform.localPosition = new Vector3(0.5f, 0);
            }
        }
        // Kept inactive until StartTrain, so it neither moves nor collides while waiting.
        spawnedTrain.gameObject.SetActive(false);
        spawnedTrain.OnDefeat += SpawnedTrain_OnDefeat;
        // stIndex goes to the randomizer's block rule. The drawn value then indexes OtherStations.
        Randomizer stationRandom = new Randomizer(OtherStations, false);
        stationRandom.randomRule.addBlock(stIndex);
        destStation = OtherStations[stationRandom.getRandom(false)];
        spawnedTrain.GetCurrentStation(destStation);
        // Records where the new train must arrive.
        endPoint = destStation.goodPoint;

        button.setCurrentChildIndex(destStation.pancardColorIndex);
        // The handler is removed before it is added, so a button child reused across spawns keeps
        // one subscription.
        button.CurrentChild.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent -= OnStationButtonClick;
        button.CurrentChild.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnStationButtonClick;
        canClick = true;
    }

    private void SpawnedTrain_OnDefeat()
    {
        //SFX
        explosionFX.Play();
    }

    /// <summary>
    /// Called by a train that reached this station's Final trigger. It notifies listeners to drop
    /// that train and to pay DistributionPrice.
    /// </summary>
    public void ArrivedDone(Train train)
    {
        if (RemoveTrainAxction != null)
        {
            RemoveTrainAxction(train);
        }
        if (TrainArrivedDone != null)
        {
            TrainArrivedDone(DistributionPrice);
        }
    }
    public void DoBadSoundEffect()
    {

        explosionFX.Play();
    }
    void StartTrain()
    {
        // The train's direction, destination index and price are only set here, so they are not
        // valid until the train starts.
        spawnedTrain.gameObject.SetActive(true);
        spawnedTrain.TrainStart(direction, destStation.pancardColorIndex, DistributionPrice);
    }

}
