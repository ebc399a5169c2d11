/*
 * Runs one train level. The Start coroutine places maxStationsOnLevel random stations on random
 * grid spawn points, 0.25 seconds apart, then starts each one and subscribes to its events. Update
 * counts down a random delay between minRange and maxRange and asks a random station that has no
 * train to spawn one. The add and remove events keep Trains current. Each arrival adds to
 * processedTrains and the coin display until MaxProcessedTrains is reached; then the held rail is
 * cleared and GameDone is raised.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;

public class TrainValleyLevelManager : MonoBehaviour
{
    public int MaxProcessedTrains;
    [ReadOnly]
    public int processedTrains;

    public event UnityAction GameDone;

    public ObjectSequenceNumberDisplay CoinSequence;

    public Station[] AllStations;
    public EduUtils.Visual.ParticleSystemCleaner poofFX;

    public int maxStationsOnLevel;

    public GridPoint[] StationSpawnPoints;

    public TrainGrid Grid;

    public RailsPanel railPanel;

    public float actionTimeDelay;
    public float speed;

    public float newStationToAddDelay;

    public float trainAutoStartDelay = 5;
    public float fixedDelay;
    public float minRange;
    public float maxRange;

    private Randomizer rnd;

    [ReadOnly]
    public List<Station> Stations = new List<Station>();
    [ReadOnly]
    public List<Train> Trains = new List<Train>();

    public int levelIndex;
    public float[] rotAngles = new float[0];
    void Start()
    {
        // Shared by the spawn loop so each station draws its own spawn point index.
        rnd = new Randomizer(StationSpawnPoints, false);
        StartCoroutine(SpawnStations());
    }

    IEnumerator SpawnStations()
    {
        Randomizer stationRandom = new Randomizer(AllStations, false);

        for (int i = 0; i < maxStationsOnLevel; i++)
        {
            int pointRnd = rnd.getRandom();
            // pointRnd also indexes rotAngles in SetOrientation, so rotAngles must be at least as
            // long as StationSpawnPoints.
            GridPoint point = StationSpawnPoints[pointRnd];

            Station station = Instantiate(AllStations[stationRandom.getRandom()]);

            // Grid is indexed by x and then y; parenting at zero local position puts the station
            // on that cell.
            station.transform.SetParent(Grid[point.x][point.y].transform);
            station.transform.localPosition = Vector3.zero;

            station.goodPoint = point;

            Instantiate(poofFX, station.transform.position, Quaternion.identity);
            
                    station.GetComponent<SpriteRenderer>().DOFade(1, 1.5f).SetEase(Ease.Linear);

            SetOrientation(station, pointRnd);

            Stations.Add(station);
            yield return new WaitForSeconds(0.25f);
        }

        // Started only after all stations exist, so each DoStart receives the full list.
        foreach (Station station in Stations)
        {
            station.DoStart(Stations, trainAutoStartDelay, Grid);
        }

        foreach (Station station in Stations)
        {
            station.TrainArrivedDone += Station_TrainArrivedDone;
            station.AddTrainEvent += Station_AddTrainEvent;
            station.RemoveTrainAxction += Station_RemoveTrainAxction;
        }
    }

    private void Station_RemoveTrainAxction(Train train)
    {
        Trains.Remove(train);
    }

    void SetOrientation(Station station, int pointIndex)
    {
        float angle = 0;
        Quaternion rotation = station.transform.rotation;
        angle = rotAngles[pointIndex];

        // The angle is written into the quaternion's raw y component, not as an Euler angle;
        // direction is "RIGHT" only when the value is exactly 0.
        rotation.y = angle;
        station.transform.rotation = rotation;
        station.direction = angle == 0 ? "RIGHT" : "LEFT";
    }


    void Update()
    {
        // fixedDelay starts at its inspector value, so the first spawn request comes after that.
        fixedDelay -= Time.deltaTime;

        if (fixedDelay <= 0)
        {
            UpdateNextDelay();
            GetGoodStation();
        }
    }

    void GetGoodStation()
    {
        Randomizer stationRandom = new Randomizer(Stations);
        int index = -1;

        // Needed because the loop below keeps drawing until it finds a station without a train and
        // would never end if every station had one.
        if (AllStationHasTrain())
        {
            Debug.Log("all stations have a train generated");
            return;
        }


        do
        {
            index = stationRandom.getRandom();
        }
        while (Stations[index].hasTrain);

        // The station's index in Stations is passed to SpawnTrain.
        Stations[index].SpawnTrain(index);
    }

    void Station_AddTrainEvent(Train train)
    {
        Trains.Add(train);
    }

    void Station_TrainArrivedDone(int earnedMoney)
    {
        processedTrains++;
        // Once the count reaches the limit, coins are not added for that arrival; GameDone is
        // raised on every arrival from then on.
        if(processedTrains >= MaxProcessedTrains)
        {
            Debug.Log("END LEVEL GOOD!");
            if(railPanel.SelectedRail != null)
            {
                Destroy(railPanel.SelectedRail.gameObject);
                Destroy(railPanel.overRender.gameObject);
            }
            if(GameDone != null)
            {
                GameDone();
            }
        }
        else
        {
            int currentMoney = CoinSequence.currentNumber;
            CoinSequence.setNumber(currentMoney + earnedMoney);
        }
    }

    void UpdateNextDelay()
    {
        // The next spawn request comes after a new random delay between minRange and maxRange.
        fixedDelay = Random.Range(minRange, maxRange);
    }

    bool AllStationHasTrain()
    {
        foreach (var item in Stations)
        {
            if (item.hasTrain == false)
                return false;
        }
        return true;
    }
}
