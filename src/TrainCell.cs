/*
 * Runs one grid cell whose ObjectSequence child index is the rail piece shown, and also runs in
 * edit mode. In the editor, when not playing, Update swaps the obstacle prefab when
 * currentObstacleType changes. In play mode, FixedUpdate refreshes underTrain and sets rail,
 * building and curve flags from overlaps. If a big or curved piece sits under a building, it also
 * resets mainTarget to index 0.
 */
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

[ExecuteInEditMode]
public class TrainCell : ObjectSequence
{
    public Transform[] Obstacles;


    /// <summary>
    /// The enum values are offset by one into Obstacles: ROCK uses element 0 and TREE uses element
    /// 1.
    /// </summary>
    public enum ShapeObstacleType
    {
        NONE = 0,
        ROCK = 1,
        TREE = 2
    }

    public bool used;
    public bool hasRail;
    public bool underBuilding;
    public bool underTrain;

    public bool hasObstacle;
    public bool isBigShape;
    public bool isCurveShape;
    [ReadOnly]
    public int oldIndex;
    public bool isBlocked;
    BoxCollider2D shapeCollider;
    [ReadOnly]
    public TrainCell mainTarget;
    public ShapeObstacleType currentObstacleType;

    [ReadOnly]
    public ShapeObstacleType oldObstacleType;
    [ReadOnly]
    public Transform currentObstacle;
    void Start()
    {
        if (shapeCollider == null)
        {
            shapeCollider = GetComponent<BoxCollider2D>();
        }
        // In play mode, a cell with no spawned obstacle has its obstacle fields cleared, whatever
        // they held before.
        if (Application.isPlaying && currentObstacle == null)
        {
            hasObstacle = false;
            currentObstacleType = ShapeObstacleType.NONE;
            oldObstacleType = ShapeObstacleType.NONE;
        }
    }
    void FixedUpdate()
    {
        if (Application.isPlaying)
        {

            Collider2D[] overlapHits = new Collider2D[20];
            ContactFilter2D filter = new ContactFilter2D();
            filter.SetLayerMask(LayerMask.GetMask("Train"));
            int count = shapeCollider.OverlapCollider(filter, overlapHits);
            if (count > 0)
            {
                underTrain = true;
            }
            else
            {
                underTrain = false;
            }

            // Edge colliders are skipped. In FixedUpdate, used, hasRail and underBuilding are only
            // ever set true, never cleared.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, 0.3f);
            foreach (Collider2D hit in colliders)
            {
                if (hit.GetType() != typeof(EdgeCollider2D))
                {
                    if (hit.tag == "station")
                    {
                        used = true;
                        underBuilding = true;
                        hasRail = true;
                    }
                    else if (hit.tag == "rail")
                    {
                        used = true;
                        hasRail = true;
                    }
                }
            }

            // Child indexes 3 to 6 count as curves, but only when that child's sprite is exact
            // white. Once set, isCurveShape is not cleared here.
            if (CurrentChildIndex > 0 && CurrentChild.GetComponent<SpriteRenderer>().color == Color.white)
            {
                if (CurrentChildIndex >= 3 && CurrentChildIndex <= 6)
                {
                    isCurveShape = true;
                }
            }
            if (underBuilding)
            {
                if (isBigShape || isCurveShape)
                {
                    if (mainTarget != null)
                    {
                        mainTarget.oldIndex = 0;
                        mainTarget.setCurrentChildIndex(0);
                    }
                }
            }
        }
    }

    void Update()
    {
        if (Application.isEditor)
        {
            if (!Application.isPlaying)
            {
                if (currentObstacleType != oldObstacleType)
                {
                    // Updating oldObstacleType first makes each change run once. The old obstacle
                    // is destroyed before any new one is created.
                    oldObstacleType = currentObstacleType;
                    if (currentObstacle != null)
                    {
                        hasObstacle = false;
                        DestroyImmediate(currentObstacle.gameObject);
                    }
                    if (currentObstacleType != ShapeObstacleType.NONE && currentObstacle == null)
                    {
                        currentObstacle = Instantiate(Obstacles[(int)currentObstacleType - 1]);

                        currentObstacle.transform.parent = transform;
                        currentObstacle.transform.localPosition = Vector3.zero;
                        hasObstacle = true;
                    }
                }
            }
        }
    }
}
