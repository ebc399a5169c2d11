/*
 * Runs one track junction with three arrow sprites, where the fully white arrow is the chosen
 * branch and the others are dimmed. Init selects the first arrow and hooks clicks to
 * ChangeWayDirOnClick. Each frame, Update sets canChange from whether any Train-layer collider
 * overlaps the shape, so the player can switch only while the junction is clear. When a train
 * touches a point, Train calls GetCurrentPoint, which may pick a branch at random. DoBlink flashes
 * the shape red, and TrainExit frees overlapTrain once the last trailer leaves.
 */
using System.Collections;
using System.Collections.Generic;
using EduUtils.Events;
using UnityEngine;
using EduUtils.GameUtil;

public class Shape : MonoBehaviour
{
    public GridPoint[] shapePoints;

    public Transform[] Arrows;
    /// <summary>
    /// The arrow currently chosen. A click on this same arrow is ignored.
    /// </summary>
    public Transform lastTarget;
    public bool trainOverlaping;
    /// <summary>
    /// Overlap tests in Update need this collider, so Start must run before the first Update.
    /// </summary>
    Collider2D shapeCollider;
    public Train overlapTrain;
    SpriteRenderer shapeRender;
    /// <summary>
    /// Set true when Blink finishes. From then on, Update forces the shape colour back to white
    /// every frame.
    /// </summary>
    bool animDone;

    [ReadOnly]
    public bool canChange = true;
    SpriteRenderer render;
    // Start is called before the first frame update
    void Start()
    {
        render = GetComponent<SpriteRenderer>();
        shapeCollider = GetComponent<Collider2D>();
        foreach (Transform child in Arrows)
        {
            child.gameObject.SetActive(false);
        }
        shapeRender = GetComponent<SpriteRenderer>();
    }
    public void Init(bool isDropped)
    {
        canChange = true;
        // The first arrow always starts as the chosen one. The rest become half-transparent grey,
        // and their child marker is hidden.
        lastTarget = Arrows[0];
        foreach (Transform child in Arrows)
        {
            if (child != lastTarget)
            {
                child.transform.GetChild(0).gameObject.SetActive(false);
            }
            child.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += ChangeWayDirOnClick;
            if (child != lastTarget)
            {
                child.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            }
            else
            {
                child.GetComponent<SpriteRenderer>().color = Color.white;
            }
            // Arrows stay hidden until the shape has been dropped. Update later ties their
            // visibility to the shape colour.
            child.gameObject.SetActive(isDropped);
        }
        // Handlers are added on each call, so calling Init more than once adds more subscriptions.
        gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerExited += TrainExit;
    }
    public void DoBlink()
    {
        StartCoroutine(Blink());
    }
    IEnumerator Blink()
    {
        animDone = false;
        // Runs four red/white cycles of 0.2 s each, so one blink lasts 1.6 s.
        for (int i = 0; i < 4; i++)
        {
            render.color = Color.red;
            yield return new WaitForSeconds(0.2f);
            render.color = Color.white;
            yield return new WaitForSeconds(0.2f);
        }
        animDone = true;
    }
    // Update is called once per frame
    void Update()
    {
        // The buffer holds 20 hits, but only whether the count is above zero matters.
        Collider2D[] overlapHits = new Collider2D[20];
        ContactFilter2D filter = new ContactFilter2D();
        filter.SetLayerMask(LayerMask.GetMask("Train"));
        int count = shapeCollider.OverlapCollider(filter, overlapHits);
        if (count > 0)
        {
            trainOverlaping = true;
            canChange = false;
        }
        else
        {
            trainOverlaping = false;
            canChange = true;
        }
        if (animDone)
        {
            render.color = Color.white;
        }
        foreach (Transform child in Arrows)
        {
            // render and shapeRender come from the same SpriteRenderer, so all arrows hide while
            // the shape is red during a blink.
            child.gameObject.SetActive(shapeRender.color == Color.white);
        }
        foreach (Transform child in Arrows)
        {
            // Only an arrow with exact Color.white shows its child marker. A chosen arrow that was
            // later dimmed keeps white RGB but has alpha 0.5, so it fails this test.
            if (child.GetComponent<SpriteRenderer>().color == Color.white)
            {
                child.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                child.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Lets a train passing a point trigger a branch choice. The sibling index of the touched point
    /// selects the two other arrows; any index except 0 and 1 falls to the last branch. If either
    /// of those arrows is already chosen, nothing changes. Otherwise one is picked at random.
    /// </summary>
    public void GetCurrentPoint(Transform hitPoint)
    {
        int currentIndex = hitPoint.GetSiblingIndex();
        Transform[] otherPoints = new Transform[2];

        if (currentIndex == 0)
        {
            otherPoints[0] = Arrows[1];
            otherPoints[1] = Arrows[2];
        }
        else if (currentIndex == 1)
        {
            otherPoints[0] = Arrows[0];
            otherPoints[1] = Arrows[2];
        }
        else
        {
            otherPoints[0] = Arrows[0];
            otherPoints[1] = Arrows[1];
        }
        if (otherPoints[0].GetComponent<SpriteRenderer>().color == Color.white || otherPoints[1].GetComponent<SpriteRenderer>().color == Color.white)
        {
            canChange = false;
            return;
        }
        else
        {
            // With ints, Random.Range excludes the maximum, so the result is 0 or 1.
            int randVal = Random.Range(0, 2);
            Transform target = otherPoints[randVal];
            // This takes effect only if canChange is still true when it is called. After the call,
            // canChange is cleared either way.
            ChangeWayDirOnClick(target.gameObject, MouseEventType.CLICK);
            canChange = false;
        }
    }
    void TrainExit(ColliderEventSystem eventTarget, Collider2D other)
    {
        // Only the last trailer releases the junction, so the whole train must pass before another
        // train can claim it.
        if (other.tag == "trailer")
        {
            Trailer trailer = other.GetComponent<Trailer>();
            if (trailer.isLastTrailer)
            {
                overlapTrain = null;
            }
        }
    }
    void ChangeWayDirOnClick(GameObject target, MouseEventType type)
    {

        if (type == MouseEventType.CLICK)
        {
            if (canChange)
            {
                // Once the new arrow is white, each other arrow keeps its RGB and only its alpha
                // drops to 0.5. Its marker is hidden.
                if (lastTarget == target.transform) return;
                target.GetComponent<SpriteRenderer>().color = Color.white;
                target.transform.GetChild(0).gameObject.SetActive(true);
                foreach (Transform child in Arrows)
                {
                    if (child != target.transform)
                    {
                        child.transform.GetChild(0).gameObject.SetActive(false);
                        SpriteRenderer arrowRender = child.GetComponent<SpriteRenderer>();
                        Color tempColor = arrowRender.color;
                        tempColor.a = 0.5f;
                        arrowRender.color = tempColor;
                    }
                }
                lastTarget = target.transform;
            }

        }
    }
}
