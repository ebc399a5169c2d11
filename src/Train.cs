/*
 * Runs a train's locomotive from start to arrival or destruction. TrainStart, called by Station,
 * sets direction, destination and trailer count. A coroutine then spawns trailers at the start
 * position, and only after that enables the back and action buttons. Every frame, Update checks
 * that the front hitbox still touches rail and moves the train. Leaving the rail raises OnDefeat
 * and destroys the train. Trigger and collision handlers destroy trains that meet head-on, a
 * trailer or another train at a claimed junction. Reaching the destination's Final trigger reports
 * to the station and removes the train. Trailers follow the train by listening to OnDefeat and by
 * taking pause, play and reverse calls.
 */
using System.Collections;
using System.Collections.Generic;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Events;

public class Train : MonoBehaviour
{
    public AudioSource trainWhistle;
    /// <summary>
    /// The front hitbox. Its BoxCollider2D size sets the rail-check box in Update.
    /// </summary>
    public Transform Muzzle;

    public Trailer Trailer;

    public ParticleSystemCleaner ExplosionFX;

    public Transform BackButton;

    public ObjectSequence ActionButton;
    public float moveSpeed;
    [ReadOnly]
    public bool moving;
    float fixedSpeed;
    [ReadOnly]
    public int maxTrailers;
    /// <summary>
    /// Bounds for the random trailer count. The upper bound is excluded.
    /// </summary>
    public int min, max;
    public float waitDelay;
    [ReadOnly]
    public bool movingBack;
    [ReadOnly]
    public int totalMoney;
    BoxCollider2D coll;
    public bool goodWay;
    public event UnityAction OnDefeat;
    /// <summary>
    /// Captured in Start. Every trailer spawns here, not at the train's current position.
    /// </summary>
    Vector3 startPosition;
    /// <summary>
    /// Null until StartMoveTrailers runs. The buttons that loop over it stay hidden until the list
    /// is filled.
    /// </summary>
    List<Trailer> allTrailers;
    /// <summary>
    /// Time left before the first whistle. After that, the whistle repeats every 20 s.
    /// </summary>
    public float soundEffectDelay;


    // Start is called before the first frame update
    void Start()
    {
        coll = Muzzle.GetComponent<BoxCollider2D>();
        gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += TrainCollision;
        gameObject.GetOrAddComponent<ColliderEventSystem>().ColliderEntered += OnTrainEnter;
        BackButton.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnBackButtonClick;
        ActionButton.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += OnActionButtonClick;
        BackButton.gameObject.SetActive(false);
        ActionButton.gameObject.SetActive(false);
        startPosition = transform.position;
        fixedSpeed = moveSpeed;
    }

    /// <summary>
    /// Only a moving train reacts. Hitting any trailer destroys this train and the trailer's train.
    /// Hitting another train destroys this one only if that train is also moving.
    /// </summary>
    private void OnTrainEnter(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (!moving) return;
        if (other.tag == "trailer")
        {
            Debug.Log("Destroed by trailer");
            Trailer wg = other.GetComponent<Trailer>();
            Train train = wg.mainTrain;
            train.DestroyAll();
            DestroyAll();
        }
        if (other.tag == "train")
        {
            if (other.GetComponent<Train>().moving)
            {
                Debug.Log("Destroed by train");
                DestroyAll();
            }

        }
    }
    /// <summary>
    /// OnDefeat is raised before the wagons are removed, so each wagon plays its poof first. A train
    /// that already arrived and was destroyed only has its wagons removed.
    /// </summary>
    public void DestroyAll()
    {
        // Zeroing the speed first stops the train from moving further while OnDefeat handlers run.
        moveSpeed = 0;
        if (OnDefeat != null)
        {
            OnDefeat();
        }
        if (this == null) return;

        Instantiate(ExplosionFX, transform.position, Quaternion.identity);
        foreach (Trailer child in allTrailers)
        {
            child.DestroyMe();
        }

        Destroy(gameObject);
    }

    private void OnActionButtonClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            ObjectSequence actionButtonSeq = target.CurrentChild.GetComponent<ObjectSequence>();
            // Toggles the inner button between child 0 and child 1. The new index then decides
            // pause or play.
            actionButtonSeq.setCurrentChildIndex(actionButtonSeq.CurrentChildIndex == 0 ? 1 : 0);

            if (actionButtonSeq.CurrentChildIndex == 1) //Pause
            {
                moveSpeed = 0;
                foreach (Trailer wg in allTrailers)
                {
                    wg.DoPause();
                }
            }
            else //Play
            {
                // Play also ends reversing, and Trailer.Play clears each trailer's back flag to
                // match.
                movingBack = false;
                moveSpeed = fixedSpeed;
                foreach (Trailer wg in allTrailers)
                {
                    wg.Play();
                }
            }
        }
    }

    /// <summary>
    /// Trailers call this when reversing into a station. It shows the pause state, so the next
    /// click on the action button plays.
    /// </summary>
    public void StopAll()
    {
        ObjectSequence actionButtonSeq = ActionButton.CurrentChild.GetComponent<ObjectSequence>();
        actionButtonSeq.setCurrentChildIndex(1);
        moveSpeed = 0;
        foreach (Trailer wg in allTrailers)
        {
            wg.DoPause();
        }
    }
    // Update is called once per frame
    void Update()
    {

        if (!moving) return;

        // Uses a box at the muzzle, tilted 1 degree. Any "rail" hit sets goodWay true. Other hits
        // set it false, and with no hits it keeps its last value.
        Collider2D[] colliders = Physics2D.OverlapBoxAll(Muzzle.position, new Vector2(coll.size.x, coll.size.y), 1);
        foreach (Collider2D hit in colliders)
        {
            if (hit.tag == "rail")
            {
                goodWay = true;
                break;
            }
            else
            {
                goodWay = false;
            }
        }
        // Leaving the rail explodes the train and raises OnDefeat so trailers remove themselves.
        if (!goodWay)
        {
            Instantiate(ExplosionFX, transform.position, Quaternion.identity);
            if (OnDefeat != null)
            {
                OnDefeat();
            }
            Destroy(gameObject);
        }

        soundEffectDelay -= Time.deltaTime;
        // Example: with soundEffectDelay 3, the whistle sounds after 3 s of movement and then
        // every 20 s.
        if (soundEffectDelay <= 0f)
        {
            trainWhistle.Play();
            soundEffectDelay = 20f;
        }
        if (movingBack)
        {
            transform.Translate(-Vector3.right * Time.deltaTime * moveSpeed);
        }
        else
        {
            transform.Translate(Vector3.right * Time.deltaTime * moveSpeed);

        }
    }
    void OnBackButtonClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            // Reverses the locomotive and every spawned trailer together. Speeds are unchanged.
            movingBack = true;
            foreach (Trailer tr in allTrailers)
            {
                tr.back = true;
            }
        }
    }

    void TrainCollision(ColliderEventSystem eventTarget, Collider2D other)
    {

        // A train that is not the one this station spawned hides the station's button and blocks
        // starting while it passes. Station.Update recomputes canStart every frame.
        if (other.name.Contains("gara"))
        {
            Station st = other.GetComponent<Station>();
            if (st.spawnedTrain != this)
            {
                st.button.gameObject.SetActive(false);
                st.canStart = false;
            }
        }
        if (other.name.Contains("point") && other.transform.parent.GetComponent<Shape>())
        {

            Shape polyShape = other.transform.parent.GetComponent<Shape>();
            // The first train to touch a junction claims it. A second train touching it before the
            // claim is released destroys both trains and makes the junction blink.
            if (polyShape.overlapTrain == null)
            {
                polyShape.overlapTrain = this;
            }
            else if (polyShape.overlapTrain != this)
            {
                polyShape.DoBlink();
                polyShape.overlapTrain.DestroyAll();
                DestroyAll();
                Debug.Log("Bad way...destroy!");
            }
            // Runs after the claim check, so a surviving train can still trigger the random branch
            // choice.
            polyShape.GetCurrentPoint(other.transform);
        }
        if (other.name.Contains("Final"))
        {
            Station station = other.transform.parent.GetComponent<Station>();
            // destinationIndex is -1 until TrainStart, so a train that has not started matches no
            // station.
            if (station.pancardColorIndex == destinationIndex)
            {
                station.ArrivedDone(this);
                moveSpeed = 0;
                Destroy(gameObject);
            }
        }
    }
    int destinationIndex = -1;
    /// <summary>
    /// Only tints the action button and the train to the destination's pancard colour. The index
    /// the arrival check compares against comes later, from TrainStart.
    /// </summary>
    public void GetCurrentStation(Station EndStation)
    {
        ActionButton.setCurrentChildIndex(EndStation.pancardColorIndex);
        GetComponent<ObjectSequence>().setCurrentChildIndex(EndStation.pancardColorIndex);

    }
    public void TrainStart(string orientation, int stationIndex, int money)
    {
        totalMoney = money;
        moving = true;
        destinationIndex = stationIndex;
        // Turning the trigger off lets physical collisions raise ColliderEntered, which
        // OnTrainEnter handles.
        GetComponent<CapsuleCollider2D>().isTrigger = false;
        // Anything other than "RIGHT" flips the train 180° about y, so local forward movement runs
        // leftward.
        transform.rotation = orientation == "RIGHT" ? Quaternion.identity : Quaternion.Euler(0, 180f, 0);
        // Example: min 2 and max 5 give 2 to 4, and the inclusive loop below then spawns 3 to 5
        // trailers.
        maxTrailers = Random.Range(min, max);
        StartCoroutine(StartMoveTrailers());
    }
    IEnumerator StartMoveTrailers()
    {

        allTrailers = new List<Trailer>();
        //StartMove
        yield return new WaitForSeconds(waitDelay);
        // Example: with waitDelay 0.5 and three trailers, they appear at 1.0, 2.0 and 3.0 s, and
        // the buttons at 3.5 s.
        for (int i = 0; i <= maxTrailers; i++)
        {
            yield return new WaitForSeconds(waitDelay);

            Trailer newTrailer = Instantiate(Trailer, startPosition, Quaternion.identity);
            newTrailer.transform.parent = transform.parent;
            newTrailer.GetComponent<ObjectSequence>().setCurrentChildIndex((int)ActionButton.CurrentChildIndex);
            // Each trailer takes the train's speed and reverse state at the moment it spawns.
            newTrailer.DoStart(transform.rotation, movingBack, moveSpeed, this, destinationIndex);
            allTrailers.Add(newTrailer);
            yield return new WaitForSeconds(waitDelay);
        }
        BackButton.gameObject.SetActive(true);
        ActionButton.gameObject.SetActive(true);
        // Marks the last trailer, which is the one that releases junctions and stations. The
        // buttons are already enabled.
        allTrailers[allTrailers.Count - 1].isLastTrailer = true;
    }
}
