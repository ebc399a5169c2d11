/*
 * Lets the player place and remove track pieces on a grid of cells, paying for them from a coin
 * counter. Start hooks a mouse listener onto every cell, and OnCellClickEvent then handles three
 * events: hover previews a piece and its price, click builds or (in destroy mode, set by
 * RailsPanel) clears, and exit puts every cell back to the piece recorded in its oldIndex. A
 * cell's shown piece is its child index, with 0 meaning empty, while oldIndex holds the committed
 * piece, so previews can change the index freely and be undone. Update watches the pointer and
 * sets outOfGridBounds, which the click and hover paths read.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Sound;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Common;

public class RailGridBuilder : MonoBehaviour {
    /// <summary>
    /// Set by the hover path: false when the previewed footprint meets a building, train, blocked
    /// or off-grid cell, and a click is refused while it is false. Exit sets it back to true.
    /// </summary>
    public bool canBuild = true;
    /// <summary>
    /// Cleared after a successful build so hover previews stop until the pointer leaves a cell,
    /// where exit sets it again.
    /// </summary>
    private bool startShow = true;
    public AudioClip buildFX;
    public AudioClip destroyFX;
    public AudioClip clickFX;
    private SoundManager sManager;
    private SoundClip buildFXClip;
    private SoundClip destroyFXClip;
    private SoundClip clickFXClip;
    public TrainGrid Grid;
    public ExcavatorRailDestroy ExcavatorPrefab;
    public ParticleSystemCleaner SpoofFX;
    public ParticleSystemCleaner BoomFX;
    public ObjectSequenceNumberDisplay CoinSequence;
    public TrainValleyLevelManager mainLevel;
    public ObjectSequenceNumberDisplay Price;
    public RailsPanel rail;
    public Transform Train;
    /// <summary>
    /// Cost of placing a piece; removing one refunds half, rounded down by integer division (5
    /// gives 2).
    /// </summary>
    public int currentPrice;
    /// <summary>
    /// The obstacle fees are charged both when an obstacle is cleared in destroy mode and when a
    /// piece is built over it.
    /// </summary>
    public int rockPrice;
    public int treePrice;
    /// <summary>
    /// Written each frame by Update; true when the pointer is outside the build rectangle or no
    /// rail is selected.
    /// </summary>
    public bool outOfGridBounds = false;
    [ReadOnly]
    public ObjectSequenceNumberDisplay shapePrice;

    void Start() {
        // Calls reset on the shared SoundManager before registering this scene's three clips in
        // the SFX group.
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        buildFXClip = sManager.addSound(buildFX, "SFX");
        destroyFXClip = sManager.addSound(destroyFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        // Each cell gets its own listener, so every event arrives with the cell that raised it.
        foreach (TrainCell t in Grid) {
            t.gameObject.AddComponent<TrainCellMouseEvent>().MouseEvent += OnCellClickEvent;
        }
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
    }

    private void OnCellClickEvent(TrainCell target, MouseEventType type) {
        if (type == MouseEventType.CLICK) {
            // Cells under the train, under a building or blocked ignore clicks in both modes.
            if (target.underTrain || target.isBlocked || target.underBuilding)
                return;
            else if (rail.toDestroy) {
                // Clearing an obstacle is refused when coins minus its fee, rockPrice or treePrice,
                // would go negative.
                if (target.hasObstacle && (CoinSequence.currentNumber - ObstaclePrice(target)) < 0) {
                    return;
                }
                // Zeroing oldIndex first means the exit handler, which restores each cell to its
                // oldIndex, will not bring the removed piece back.
                target.oldIndex = 0;
                if (shapePrice != null)
                    Destroy(shapePrice.gameObject);
                // Child indices 7 and above are big shapes; Init(false) pairs with the Init(true)
                // called when the shape was built.
                if (target.CurrentChildIndex >= 7) {
                    Shape s = target.CurrentChild.GetComponent<Shape>();
                    s.Init(false);
                }
                // The obstacle is hidden, not destroyed, and its fee is taken; SetPrice only
                // deducts when coins stay non-negative, which the check above has already ensured.
                if (target.hasObstacle) {
                    sManager.Play(destroyFXClip);
                    ExcavatorRailDestroy excavator = Instantiate(ExcavatorPrefab, target.transform.position, Quaternion.identity);
                    excavator.DoAnim();
                    Instantiate(BoomFX, target.transform.position, Quaternion.identity);
                    target.currentObstacle.gameObject.SetActive(false);
                    target.hasObstacle = false;
                    if (target.currentObstacleType == TrainCell.ShapeObstacleType.ROCK)
                        SetPrice(rockPrice, true);
                    else
                        SetPrice(treePrice, true);
                }
                // Removing a piece empties the cell and refunds half of currentPrice; the collider
                // of the shown piece is disabled before the switch to child 0.
                if (target.CurrentChildIndex != 0) {
                    sManager.Play(destroyFXClip);
                    target.CurrentChild.GetComponent<PolygonCollider2D>().enabled = false;
                    target.setCurrentChildIndex(0);
                    ExcavatorRailDestroy excavator = Instantiate(ExcavatorPrefab, target.transform.position, Quaternion.identity);
                    excavator.DoAnim();
                    Instantiate(BoomFX, target.transform.position, Quaternion.identity);
                    target.used = false;
                    target.hasRail = false;
                    SetPrice(currentPrice / 2, false);
                }
                // Sweeps the grid for cells still marked used but now empty, so the used flags
                // match what is shown.
                foreach (TrainCell t in Grid) {
                    if (!t.underBuilding && t.CurrentChildIndex == 0 && t.used == true) {
                        t.hasRail = false;
                        t.used = false;
                    }
                }
            }
            else {
                // Building needs a selected rail, the pointer inside the build area set by Update
                // and a footprint that the hover accepted.
                if ((rail.SelectedRail == null) || outOfGridBounds || !canBuild)
                    return;
                // A cell with an obstacle costs the obstacle's fee, as charged below.
                if ((CoinSequence.currentNumber - (target.hasObstacle ? ObstaclePrice(target) : currentPrice)) < 0) {
                    return;
                }
                sManager.Play(buildFXClip);
                // The panel frame maps to cell child railIndex + 1 because child 0 is the empty
                // cell: panel frame 2 becomes child 3, the first curve, and frames 6 and up become
                // big shapes (7 and up).
                int railIndex = (int)rail.SelectedRail.GetComponent<ObjectSequence>().CurrentChildIndex;
                target.setCurrentChildIndex(railIndex + 1);
                target.oldIndex = railIndex + 1;
                // Curves (children 3 to 6) cover a 2x2 block, the target plus three neighbours
                // given as grid offsets; children 3 and 6 extend toward +y, 4 and 5 toward -y.
                if ((railIndex + 1) >= 3 && (railIndex + 1) <= 6) {
                    GridPoint[] curve = null;
                    switch (target.CurrentChildIndex) {
                        case 3:
                            curve = new GridPoint[] { new GridPoint(1, 0), new GridPoint(1, 1), new GridPoint(0, 1) };
                            break;
                        case 4:
                            curve = new GridPoint[] { new GridPoint(1, 0), new GridPoint(1, -1), new GridPoint(0, -1) };
                            break;
                        case 5:
                            curve = new GridPoint[] { new GridPoint(1, 0), new GridPoint(1, -1), new GridPoint(0, -1) };
                            break;
                        case 6:
                            curve = new GridPoint[] { new GridPoint(1, 0), new GridPoint(1, 1), new GridPoint(0, 1) };
                            break;
                    }
                    // Neighbours are found by adding each offset to the target's grid position;
                    // one for which getChild gives null is skipped here, though the hover path
                    // refuses it.
                    GridPoint mainPos = Grid.getPositionOfDirectChild(target);
                    // The first pass only checks for blocked neighbours, so a refused curve changes
                    // nothing before it returns.
                    for (int i = 0; i < curve.Length; i++) {
                        if (Grid.getChild(mainPos + curve[i]) != null && Grid.getChild(mainPos + curve[i]).isBlocked) {
                            target.setCurrentChildIndex(0);
                            target.oldIndex = 0;
                            return;
                        }
                    }
                    // The second pass claims each neighbour: its obstacle is hidden with no fee,
                    // the piece that owned it loses its oldIndex so exit will not restore it, and
                    // mainTarget points back to this target.
                    for (int i = 0; i < curve.Length; i++) {
                        if (Grid.getChild(mainPos + curve[i]) != null) {
                            TrainCell t = Grid.getChild(mainPos + curve[i]);
                            if (t.isBlocked) {
                                target.setCurrentChildIndex(0);
                                target.oldIndex = 0;
                                return;
                            }
                            if (t.hasObstacle) {
                                t.hasObstacle = false;
                                t.currentObstacle.gameObject.SetActive(false);
                            }
                            if (t.mainTarget != null) {
                                t.mainTarget.oldIndex = 0;
                            }
                            t.oldIndex = 0;
                            t.isCurveShape = true;
                            t.mainTarget = target;
                            if (t.CurrentChildIndex != 0)
                                t.setCurrentChildIndex(0);
                        }
                    }
                }
                // Big shapes take their footprint from the Shape's shapePoints and go through the
                // same check-then-claim passes as curves.
                if ((railIndex + 1) >= 7) {
                    // big shape
                    Shape shapeData = target.CurrentChild.GetComponent<Shape>();
                    GridPoint mainPos = Grid.getPositionOfDirectChild(target);
                    for (int i = 0; i < shapeData.shapePoints.Length; i++) {
                        if (Grid.getChild(mainPos + shapeData.shapePoints[i]) != null) {
                            TrainCell t = Grid.getChild(mainPos + shapeData.shapePoints[i]);
                            if (t.isBlocked) {
                                target.setCurrentChildIndex(0);
                                target.oldIndex = 0;
                                return;
                            }
                        }
                    }
                    target.isBigShape = true;
                    shapeData.Init(true);
                    for (int i = 0; i < shapeData.shapePoints.Length; i++) {
                        if (Grid.getChild(mainPos + shapeData.shapePoints[i]) != null) {
                            TrainCell t = Grid.getChild(mainPos + shapeData.shapePoints[i]);
                            if (t.isBlocked)
                                return;
                            if (t.hasObstacle) {
                                t.hasObstacle = false;
                                t.currentObstacle.gameObject.SetActive(false);
                            }
                            if (t.mainTarget != null) {
                                t.mainTarget.oldIndex = 0;
                            }
                            t.oldIndex = 0;
                            t.isBigShape = true;
                            t.mainTarget = target;
                            if (t.CurrentChildIndex != 0)
                                t.setCurrentChildIndex(0);
                        }
                    }
                }
                // The piece that owned this cell is dropped only once the new one is accepted.
                if (target.isBigShape || target.isCurveShape) {
                    if (target.mainTarget != null) {
                        target.mainTarget.oldIndex = 0;
                        target.mainTarget.setCurrentChildIndex(0);
                    }
                }
                // Stops hover previews until the pointer exits, so the new piece is not tinted
                // grey again as a preview.
                startShow = false;
                // The index is set again in case a step above reset this cell to 0.
                target.setCurrentChildIndex(railIndex + 1);
                target.oldIndex = railIndex + 1;
                target.CurrentChild.GetComponent<PolygonCollider2D>().enabled = true;
                SpriteRenderer render = target.CurrentChild.GetComponent<SpriteRenderer>();
                // Vector4.one converts to opaque white, removing the grey preview tint from
                // RenderColor.
                render.color = Vector4.one;
                target.used = true;
                
                // Building on an obstacle charges its fee instead of currentPrice and hides it,
                // while obstacles on claimed neighbours were cleared free.
                if (target.hasObstacle) {
                    if (target.currentObstacleType == TrainCell.ShapeObstacleType.ROCK)
                        SetPrice(rockPrice, true);
                    else
                        SetPrice(treePrice, true);
                    target.currentObstacle.gameObject.SetActive(false);
                    target.hasObstacle = false;
                }
                else
                    SetPrice(currentPrice, true);
            }
        }
        else if (type == MouseEventType.OVER && startShow == true) {
            // Hover work runs only while startShow is set; blocked cells show nothing.
            if (target.isBlocked)
                return;
            if (rail.toDestroy) {
                if (target.underTrain)
                    return;
                // In destroy mode a piece turns red and one label shows the refund, half of
                // currentPrice, parented to the excavator so it moves with the pointer.
                if (target.CurrentChildIndex != 0) {
                    target.CurrentChild.GetComponent<SpriteRenderer>().color = Color.red;
                    if (shapePrice == null) {
                        shapePrice = Instantiate(Price);
                        // Child 4 of the label is a coin sprite, set to frame 0 here and to frame
                        // 1 wherever a fee is shown.
                        ObjectSequence coinSrpite = shapePrice.transform.GetChild(4).GetComponent<ObjectSequence>();
                        coinSrpite.setCurrentChildIndex(0);
                        shapePrice.setNumber(currentPrice / 2);
                        shapePrice.transform.parent = rail.Excavator;
                        shapePrice.transform.localPosition = new Vector3(-0.5f, 0.75f);
                    }
                }
                // An obstacle reuses any existing label but overwrites its number with the rock or
                // tree fee.
                if (target.hasObstacle) {
                    if (shapePrice == null) {
                        shapePrice = Instantiate(Price);
                        ObjectSequence coinSrpite = shapePrice.transform.GetChild(4).GetComponent<ObjectSequence>();
                        coinSrpite.setCurrentChildIndex(1);
                    }
                    if (target.currentObstacleType == TrainCell.ShapeObstacleType.ROCK)
                        shapePrice.setNumber(rockPrice);
                    else
                        shapePrice.setNumber(treePrice);
                    shapePrice.transform.parent = rail.Excavator;
                    shapePrice.transform.localPosition = new Vector3(-0.5f, 0.75f);
                }
            }
            else {
                // A missing selection or a cell under a building or the train disables building
                // until the next hover or exit.
                if ((rail.SelectedRail == null) || target.underBuilding || target.underTrain) {
                    canBuild = false;
                    return;
                }
                canBuild = true;
                int railIndex = (int)rail.SelectedRail.GetComponent<ObjectSequence>().CurrentChildIndex;
                // The preview only changes the child index; oldIndex keeps the committed piece so
                // exit can put it back.
                target.setCurrentChildIndex(railIndex + 1);
                // If this cell belongs to another piece's footprint, that piece is hidden during
                // the preview.
                if (target.isBigShape || target.isCurveShape) {
                    if (target.mainTarget != null) {
                        target.mainTarget.setCurrentChildIndex(0);
                    }
                }
                if ((railIndex + 1) >= 3 && (railIndex + 1) <= 6) {
                    GridPoint[] curve = null;
                    switch (target.CurrentChildIndex) {
                        case 3:
                            curve = new GridPoint[] { new GridPoint(1, 0), new GridPoint(1, 1), new GridPoint(0, 1) };
                            break;
                        case 4:
                            curve = new GridPoint[] { new GridPoint(1, 0), new GridPoint(1, -1), new GridPoint(0, -1) };
                            break;
                        case 5:
                            curve = new GridPoint[] { new GridPoint(1, 0), new GridPoint(1, -1), new GridPoint(0, -1) };
                            break;
                        case 6:
                            curve = new GridPoint[] { new GridPoint(1, 0), new GridPoint(1, 1), new GridPoint(0, 1) };
                            break;
                    }
                    GridPoint mainPos = Grid.getPositionOfDirectChild(target);
                    // Unlike the click pass, a neighbour off the grid or under a building or the
                    // train refuses the curve here, and that refusal is what blocks the later
                    // click through canBuild.
                    foreach (GridPoint point in curve) {
                        if (Grid.getChild(mainPos + point) != null) {
                            TrainCell t = Grid.getChild(mainPos + point);
                            if (t.underBuilding || t.underTrain || t.isBlocked) {
                                canBuild = false;
                                target.setCurrentChildIndex(0);
                                return;
                            }
                            else {
                                // Pieces owning a neighbour are hidden, except when the owner is
                                // this target itself.
                                if (t.isBigShape || t.isCurveShape) {
                                    if (t.mainTarget != null) {
                                        if (target != t.mainTarget) {
                                            t.mainTarget.setCurrentChildIndex(0);
                                        }
                                    }
                                }
                                if (t.CurrentChildIndex != 0)
                                    t.setCurrentChildIndex(0);

                            }
                        }
                        else {
                            canBuild = false;
                            target.setCurrentChildIndex(0);
                            return;
                        }
                    }
                }
                if ((railIndex + 1) >= 7) {
                    //big shape
                    Shape shapeData = target.CurrentChild.GetComponent<Shape>();
                    GridPoint mainPos = Grid.getPositionOfDirectChild(target);
                    // The shape's arrows are hidden while it is previewed.
                    foreach (Transform arr in shapeData.Arrows) {
                        arr.gameObject.SetActive(false);
                    }
                    for (int i = 0; i < shapeData.shapePoints.Length; i++) {
                        if (Grid.getChild(mainPos + shapeData.shapePoints[i]) != null) {
                            TrainCell t = Grid.getChild(mainPos + shapeData.shapePoints[i]);
                            
                            if (t.underBuilding || t.underTrain || t.isBlocked) {
                                canBuild = false;
                                target.setCurrentChildIndex(0);
                                return;
                            }

                            if (target != t.mainTarget) {
                                foreach (Transform arr in shapeData.Arrows) {
                                    arr.gameObject.SetActive(false);
                                }
                            }
                            if (t.isBigShape || t.isCurveShape) {
                                if (t.mainTarget != null) {
                                    if (target != t.mainTarget) {
                                        t.mainTarget.setCurrentChildIndex(0);
                                        
                                    }
                                }
                            }

                            if (t.CurrentChildIndex != 0)
                                t.setCurrentChildIndex(0);
                        }
                        else {
                            canBuild = false;
                            target.setCurrentChildIndex(0);
                            return;
                        }
                    }
                }

                // Outside the build area no grey tint or price label is drawn.
                if (!outOfGridBounds)
                    RenderColor(target);
            }
        }
        else if (type == MouseEventType.EXIT) {
            if (target.isBlocked)
                return;
            // Leaving a cell re-enables building and previews and undoes every preview by
            // restoring each cell to its oldIndex.
            canBuild = true;
            startShow = true;
            target.setCurrentChildIndex(target.oldIndex);
            if (target.CurrentChildIndex != 0) {
                target.CurrentChild.GetComponent<SpriteRenderer>().color = Color.white;
            }
            if (shapePrice != null)
                Destroy(shapePrice.gameObject);
            foreach (TrainCell t in Grid) {
                
                t.setCurrentChildIndex(t.oldIndex);
                // Empty cells get the colliders on children 1 onward, the piece children, turned
                // off, so previewed pieces are left without active colliders.
                if (t.CurrentChildIndex == 0) {
                    for (int i = 1; i < t.children.Length; i++) {
                        t.transform.GetChild(i).GetComponent<PolygonCollider2D>().enabled = false;
                    }
                }
            }
            // An unused cell is forced back to empty even if its oldIndex points elsewhere.
            if (target.used)
                return;
            target.setCurrentChildIndex(0);
        }
    }
    public void DoClick() {
        sManager.Play(clickFXClip);
    }
    /// <summary>
    /// The fee for the cell's obstacle, charged for clearing it or building on it.
    /// </summary>
    private int ObstaclePrice(TrainCell target) {
        return target.currentObstacleType == TrainCell.ShapeObstacleType.ROCK ? rockPrice : treePrice;
    }

    /// <summary>
    /// Deducts price when toTake is set, otherwise adds it. A deduction that would go below zero is
    /// dropped silently: with 10 coins, a price of 15 leaves 10.
    /// </summary>
    private void SetPrice(int price, bool toTake) {
        int coins = CoinSequence.currentNumber;
        if (toTake == true) {
            if ((coins - price) >= 0) {
                CoinSequence.setNumber(coins - price);
            }
        }
        else {
            CoinSequence.setNumber(coins + price);
        }
    }

    /// <summary>
    /// Marks a build preview with a grey half-transparent tint on the piece and, once per hover, a
    /// price label on the cell.
    /// </summary>
    private void RenderColor(TrainCell target) {
        if (target.CurrentChildIndex != 0) {
            SpriteRenderer render = target.CurrentChild.GetComponent<SpriteRenderer>();
            render.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        }
        if (shapePrice == null) {
            shapePrice = Instantiate(Price);
            shapePrice.transform.parent = target.transform;
            // Children 9 and 8 get the label raised higher, with 8 also shifted right; every other
            // piece has it just above the cell.
            if (target.CurrentChildIndex == 9)
                shapePrice.transform.localPosition = new Vector3(-0.3f, 1.65f,0);
            else if (target.CurrentChildIndex == 8)
                shapePrice.transform.localPosition = new Vector3(0.6f, 1.65f, 0);
            else
                shapePrice.transform.localPosition = new Vector3(-0.3f, 0.65f, 0);
            // The label shows currentPrice unless the cell holds an obstacle, whose fee replaces
            // it, matching what the click charges.
            if (target.hasRail)
                shapePrice.setNumber(currentPrice);
            else if (target.hasObstacle) {
                if (target.currentObstacleType == TrainCell.ShapeObstacleType.ROCK)
                    shapePrice.setNumber(rockPrice);
                else
                    shapePrice.setNumber(treePrice);
            }
            else
                shapePrice.setNumber(currentPrice);
            ObjectSequence coinSrpite = shapePrice.transform.GetChild(4).GetComponent<ObjectSequence>();
            coinSrpite.setCurrentChildIndex(1);

        }
    }
    void Update() {
        // The build area is a fixed world rectangle, x between -10 and 10 and y between -5 and
        // 4.5, measured with Camera.main.
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition); pos.z = 0;
        if ((pos.x > -10 && pos.x < 10 && pos.y > -5 && pos.y < 4.5f) == false || rail.SelectedRail == null) {
            outOfGridBounds = true;
            // Leaving it drops previews on unused cells; the label is kept in destroy mode, where
            // it rides on the excavator.
            foreach (TrainCell t in Grid) {
                if (!t.used)
                    t.setCurrentChildIndex(0);
            }
            if (!rail.toDestroy) {
                if (shapePrice != null)
                    Destroy(shapePrice.gameObject);
            }
        }
        else
            outOfGridBounds = false;
        
    }
}
