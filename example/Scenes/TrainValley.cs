using System.Linq;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using static Kit;
using Obstacle = TrainCell.ShapeObstacleType;

/// <summary>
/// Two level prefabs, each a grid of cells whose sequence items are the empty cell and the
/// palette's pieces (variant n is item n + 1). Each level's two spawn points lie on one row and
/// face each other, as trains never turn: straight track joins the stations. In edit mode the
/// level prefabs stand open in the scene, as the editor shows a prefab being edited, so that a
/// cell's obstacle can be set (Level1/Grid/Cell0_0); play closes them again.
/// </summary>
public static class TrainValleyScene
{
    static readonly string[] Pieces = { "Horizontal", "Vertical", "Curve1", "Curve2", "Curve3", "Curve4", "Junction" };
    static readonly string[] Colours = { "Red", "Green", "Blue" };
    // Each piece's rail box: left, bottom, right, top; curves and the junction cover their footprint.
    static readonly float[][] Boxes = { new[] { -.5f, -.2f, .5f, .2f }, new[] { -.2f, -.5f, .2f, .5f },
        new[] { -.5f, -1.5f, 1.5f, .5f }, new[] { -1.5f, -1.5f, .5f, .5f }, new[] { -1.5f, -1.5f, .5f, .5f },
        new[] { -.5f, -1.5f, 1.5f, .5f }, new[] { -.5f, -.2f, 1.5f, .5f } };
    const int Rows = 4, Cols = 12;

    static Transform[] obstacles;
    static Station[] stations;
    static ParticleSystemCleaner poof, boom;
    static ObjectSequenceNumberDisplay price;
    static ExcavatorRailDestroy digger;
    static ObjectSequence heldRail;
    static SpriteRenderer highlight;

    [Scene("train-valley")]
    static void Build()
    {
        // The builder's fixed area (x -10..10, y -5..4.5) fills the view; the palette lies below it.
        MainCamera(6);
        obstacles = new[] { Prefab<SpriteRenderer>("Rock").transform, Prefab<SpriteRenderer>("Tree").transform };
        poof = CleanedEffect("Poof");
        boom = CleanedEffect("Boom");
        price = Number("Price", 4);
        Engine.MakePrefab(price.gameObject);
        Seq("Coin", 2.2f, 0, price.transform, "Refund", "Pay");
        digger = Prefab<ExcavatorRailDestroy>("Digger");
        digger.anim = digger.gameObject.AddComponent<Animator>();
        heldRail = Prefab<ObjectSequence>("HeldRail");
        foreach (string piece in Pieces) Sprite(piece, 0, 0, heldRail.transform);
        highlight = Prefab<SpriteRenderer>("Highlight");
        Train train = TrainPrefab();
        stations = Enumerable.Range(0, Colours.Length).Select(i => StationPrefab(i, train)).ToArray();

        TrainValleyMain main = Add<TrainValleyMain>("TrainValleyMain");
        main.Levels = new[]
        {
            Level(1, 1, 2, 9, 30, 2, (1, 5, Obstacle.ROCK), (0, 3, Obstacle.TREE)),
            Level(2, 2, 0, 11, 60, 2, (2, 3, Obstacle.TREE), (3, 8, Obstacle.ROCK)),
        };
    }

    static TrainValleyLevelManager Level(int n, int row, int from, int to, int coins, int trains, params (int r, int c, Obstacle type)[] placed)
    {
        TrainValleyLevelManager level = Add<TrainValleyLevelManager>("Level" + n);
        if (Application.isPlaying) Engine.MakePrefab(level.gameObject);
        else Host.Opened.Add(level.gameObject);
        Transform root = level.transform;
        level.MaxProcessedTrains = trains;
        level.CoinSequence = Number("Coins", 3, -9, 5.3f, root);
        level.CoinSequence.currentNumber = coins;
        level.AllStations = stations;
        level.poofFX = poof;
        level.maxStationsOnLevel = 2;
        level.StationSpawnPoints = new[] { new GridPoint(row, from), new GridPoint(row, to) };
        level.rotAngles = new float[] { 0, 180 };
        level.trainAutoStartDelay = 5;
        level.fixedDelay = 1;
        level.minRange = 7;
        level.maxRange = 9;

        TrainGrid grid = level.Grid = Add<TrainGrid>("Grid", 0, 0, root);
        grid.rows = new TrainCellArray[Rows];
        for (int r = 0; r < Rows; r++)
        {
            grid.rows[r] = new TrainCellArray(Cols);
            for (int c = 0; c < Cols; c++) grid.rows[r][c] = Cell(r, c, grid.transform);
        }
        // Obstacles as the editor leaves them: a copy of the obstacle prefab under the cell.
        foreach ((int r, int c, Obstacle type) in placed)
        {
            TrainCell cell = grid.rows[r][c];
            cell.currentObstacle = Object.Instantiate(obstacles[(int)type - 1]);
            cell.currentObstacle.SetParent(cell.transform, false);
            cell.currentObstacleType = cell.oldObstacleType = type;
            cell.hasObstacle = true;
        }

        RailsPanel panel = level.railPanel = Add<RailsPanel>("RailPanel", 0, -5.35f, root);
        RailGridBuilder builder = panel.railBuilder = Add<RailGridBuilder>("RailGridBuilder", 0, 0, root);
        panel.grid = builder.Grid = grid;
        panel.RailPrefab = heldRail;
        panel.sprite = highlight;
        panel.Rails = new ObjectSequence[Pieces.Length];
        for (int i = 0; i < Pieces.Length; i++)
        {
            ObjectSequence pick = panel.Rails[i] = Seq("Rail" + Pieces[i], -7 + 1.2f * i, 0, panel.transform, Pieces);
            pick.setCurrentChildIndex(i);
            pick.gameObject.AddComponent<BoxCollider2D>();
        }
        GameObject excavatorButton = Clickable("ExcavatorButton", 7.5f, 0, panel.transform);
        excavatorButton.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        panel.ExcavatorButton = excavatorButton.transform;
        panel.Excavator = Sprite("Excavator", 0, 0, panel.transform).transform;
        panel.Excavator.gameObject.SetActive(false);

        builder.rail = panel;
        builder.mainLevel = level;
        builder.CoinSequence = level.CoinSequence;
        builder.Price = price;
        builder.ExcavatorPrefab = digger;
        builder.BoomFX = boom;
        builder.buildFX = Clip("build");
        builder.destroyFX = Clip("destroy");
        builder.clickFX = Clip("click");
        builder.currentPrice = 5;
        builder.rockPrice = 3;
        builder.treePrice = 2;
        return level;
    }

    /// <summary>
    /// A cell: a clear guide sprite, its box, the empty child and a child per piece. A piece's rail
    /// box is off till built, and a trigger, so a junction hears the last trailer leave.
    /// </summary>
    static TrainCell Cell(int r, int c, Transform grid)
    {
        TrainCell cell = Add<TrainCell>("Cell" + r + "_" + c, c - (Cols - 1) / 2f, (Rows - 1) / 2f - r, grid);
        cell.gameObject.AddComponent<SpriteRenderer>().color = Color.clear;
        cell.gameObject.AddComponent<BoxCollider2D>();
        cell.Obstacles = obstacles;
        cell.items = new GameObject[Pieces.Length + 1];
        cell.items[0] = Sprite("Empty", 0, 0, cell.transform).gameObject;
        for (int i = 0; i < Pieces.Length; i++)
        {
            GameObject piece = cell.items[i + 1] = Sprite(Pieces[i], 0, 0, cell.transform).gameObject;
            piece.tag = "rail";
            PolygonCollider2D box = piece.AddComponent<PolygonCollider2D>();
            float[] b = Boxes[i];
            box.points = new[] { new Vector2(b[0], b[1]), new Vector2(b[2], b[1]), new Vector2(b[2], b[3]), new Vector2(b[0], b[3]) };
            box.isTrigger = true;
            box.enabled = false;
        }
        Junction(cell.items[Pieces.Length]);
        return cell;
    }

    /// <summary>Two cells wide: points at its left, right and upper exits, an arrow with a marker for each.</summary>
    static void Junction(GameObject piece)
    {
        Shape shape = piece.AddComponent<Shape>();
        shape.shapePoints = new[] { new GridPoint(0, 1) };
        float[,] exits = { { -0.4f, 0 }, { 1.4f, 0 }, { 1, 0.4f } };
        for (int i = 0; i < 3; i++)
        {
            BoxCollider2D point = Add<BoxCollider2D>("point" + i, exits[i, 0], exits[i, 1], piece.transform);
            point.size = new Vector2(0.2f, 0.2f);
            point.isTrigger = true;
        }
        shape.Arrows = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject arrow = Clickable("Arrow" + i, exits[i, 0] * 0.8f + 0.1f, exits[i, 1] + 0.35f, piece.transform, 0.4f, 0.3f);
            Sprite("Marker", 0, 0, arrow.transform);
            arrow.SetActive(false);
            shape.Arrows[i] = arrow.transform;
        }
    }

    static Station StationPrefab(int colour, Train train)
    {
        Station station = Prefab<Station>("gara" + (colour + 1));
        station.tag = "station";
        station.gameObject.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        station.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        station.explosionFX = station.gameObject.AddComponent<AudioSource>();
        station.explosionFX.clip = Clip("explosion");
        station.button = Seq("Button", 0, 0.85f, station.transform, Colours);
        foreach (Transform b in station.button.transform) b.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.4f);
        station.Pancard = Seq("Pancard", 0, -0.7f, station.transform, Colours);
        station.Pancard.setCurrentChildIndex(colour);
        // The mouth, on the side its trains leave by; an arriving train meets it on the last rail.
        BoxCollider2D final = Add<BoxCollider2D>("Final", 0.4f, 0, station.transform);
        final.size = new Vector2(0.2f, 1);
        final.isTrigger = true;
        station.train = train;
        station.DistributionPrice = 10;
        return station;
    }

    /// <summary>
    /// The train's sequence items are its colours, not its front box (read for its size only, so
    /// its collider is off) nor its buttons (hidden till its trailers are out).
    /// </summary>
    static Train TrainPrefab()
    {
        Train train = Prefab<Train>("Train");
        Transform t = train.transform;
        Rider(train.gameObject, "train");
        // A trigger while it waits in its station; TrainStart makes it solid.
        CapsuleCollider2D capsule = train.gameObject.AddComponent<CapsuleCollider2D>();
        capsule.size = new Vector2(0.9f, 0.5f);
        capsule.isTrigger = true;
        train.trainWhistle = train.gameObject.AddComponent<AudioSource>();
        BoxCollider2D muzzle = Add<BoxCollider2D>("Muzzle", 0.5f, 0, t);
        muzzle.size = new Vector2(0.2f, 0.2f);
        muzzle.enabled = false;
        train.Muzzle = muzzle.transform;
        train.ActionButton = Add<ObjectSequence>("Action", 0.2f, 0.9f, t);
        train.ActionButton.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
        foreach (string colour in Colours) Seq(colour, 0, 0, train.ActionButton.transform, "Moving", "Paused");
        train.BackButton = Clickable("Back", -0.4f, 0.9f, t, 0.4f, 0.4f).transform;
        train.ActionButton.gameObject.SetActive(false);
        train.BackButton.gameObject.SetActive(false);
        train.ExplosionFX = CleanedEffect("Explosion");
        train.moveSpeed = 2;
        train.min = 1;
        train.max = 3;
        train.waitDelay = 0.3f;

        train.Trailer = Prefab<Trailer>("Trailer");
        Rider(train.Trailer.gameObject, "trailer");
        train.Trailer.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.5f);
        train.Trailer.poofFX = poof;
        return train;
    }

    /// <summary>A kinematic body on the Train layer, in a colour picked from its sequence.</summary>
    static void Rider(GameObject go, string tag)
    {
        go.tag = tag;
        go.layer = LayerMask.NameToLayer("Train");
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        ObjectSequence body = go.AddComponent<ObjectSequence>();
        body.items = Colours.Select(c => Sprite(c, 0, 0, go.transform).gameObject).ToArray();
    }
}
