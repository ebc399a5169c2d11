/*
 * Plays the rail-building game by clicking palette pieces, grid cells named Cell{row}_{col},
 * station buttons and a train's action button. Build and Level1Track lay track along level 1's row
 * 1 between its stations, with a junction at column 6 if asked, and StartNextTrain waits for a
 * clickable station and returns the train it spawned. Coins are read from the level's
 * CoinSequence, and prices follow from the differences: one horizontal piece takes 30 to 25. Other
 * tests cover the excavator, junction arrows, collisions, and edit mode, where cell obstacles are
 * set and play runs a copy of the edited level.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

public class TrainValleyTests
{
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    static TrainValleyLevelManager Level() => Find<TrainValleyLevelManager>();
    static TrainCell Cell(int row, int col) => Level().Grid[row][col];
    static int Coins() => Level().CoinSequence.currentNumber;

    /// <summary>Picks the palette piece (a second click on it would drop it) and clicks the cells of the row.</summary>
    static void Build(Host host, string piece, int row, params int[] cols)
    {
        RailsPanel panel = Find<RailsPanel>();
        // Clicks the palette only when nothing or another piece is selected, since a second click
        // on the selected piece drops it.
        if (panel.SelectedRail == null || panel.oldRail.name != "Rail" + piece) host.Click("Rail" + piece);
        foreach (int col in cols) host.Click("Cell" + row + "_" + col);
    }

    /// <summary>Waits for a station with a train waiting and starts it by its button.</summary>
    static Train StartNextTrain(Host host)
    {
        Station station;
        while ((station = Level().Stations.FirstOrDefault(s => s.canClick)) == null) host.Wait(0.5f);
        host.Click(station.name + "/Button");
        return station.spawnedTrain;
    }

    /// <summary>Level 1's row 1 joins its stations (columns 2 and 9); column 5 holds a rock.</summary>
    static Host Level1Track(bool junction, int seed = 1)
    {
        Host host = new Host("train-valley", seed);
        host.Wait(1);
        if (junction) Build(host, "Junction", 1, 6);
        // With the junction at 6, columns 6 and 7 get no horizontals.
        Build(host, "Horizontal", 1, junction ? new[] { 3, 4, 5, 8 } : new[] { 3, 4, 5, 6, 7, 8 });
        return host;
    }

    [Fact]
    public void TrainsOnBuiltTrackFinishBothLevelsForAWin()
    {
        Host host = Level1Track(false);
        while (Level().name.StartsWith("Level1")) host.Wait(0.5f);
        // Level 1 ends exactly once, and well.
        Assert.Equal(1, host.Log.Count(l => l == "END LEVEL GOOD!"));
        Build(host, "Junction", 2, 5);
        Build(host, "Horizontal", 2, 1, 2, 3, 4, 7, 8, 9, 10);
        host.Wait(30);
        Assert.Equal(1, host.Result);
    }

    [Fact]
    public void BuildingChargesThePriceOrTheObstacleFeeTakesACurvesNeighboursAndStopsWhenCoinsRunShort()
    {
        Host host = new Host("train-valley", 1);
        host.Wait(1);
        Build(host, "Horizontal", 1, 3);
        // 30 at the start, minus 5 for the horizontal.
        Assert.Equal(25, Coins());
        Transform rock = Cell(1, 5).currentObstacle;
        Build(host, "Horizontal", 1, 5);
        // Building on the rock takes its fee of 3 instead of the track price, and hides the rock.
        Assert.Equal(22, Coins());
        Assert.False(rock.gameObject.activeSelf);
        Build(host, "Curve1", 2, 0);
        // The curve costs 5, and three neighbours take its cell as their mainTarget.
        Assert.Equal(17, Coins());
        Assert.All(new[] { Cell(3, 0), Cell(3, 1), Cell(2, 1) }, c => Assert.Same(Cell(2, 0), c.mainTarget));
        // Columns 6, 7 and 8 at 5 each take 17 down to 2, so column 4 is refused and stays
        // unbuilt.
        Build(host, "Horizontal", 1, 6, 7, 8, 4);
        Assert.Equal(2, Coins());
        Assert.Equal(0, Cell(1, 4).oldIndex);
    }

    [Fact]
    public void ACurveThatTheHoverRefusesIsNotBuiltAndOneOverAnotherCurveDropsIt()
    {
        Host host = new Host("train-valley", 1);
        host.Wait(1);
        // On the bottom row a curve runs off the grid.
        Build(host, "Curve1", 3, 0);
        // Nothing is built and nothing is charged.
        Assert.Equal(0u, Cell(3, 0).CurrentChildIndex);
        Assert.Equal(30, Coins());
        Build(host, "Curve1", 2, 0);
        Build(host, "Curve2", 2, 2);
        host.Point(0, 3);
        Assert.Equal(0u, Cell(2, 0).CurrentChildIndex);
        // The second curve covers a cell the first had claimed, so the first is dropped to index 0
        // and the second keeps index 4.
        Assert.Equal(4u, Cell(2, 2).CurrentChildIndex);
    }

    [Fact]
    public void TheExcavatorRefundsHalfTheTrackPriceAndChargesAnObstaclesFee()
    {
        Host host = new Host("train-valley", 1);
        host.Wait(1);
        Build(host, "Horizontal", 1, 3);
        host.Click("ExcavatorButton");
        host.Click("Cell1_3");
        // Half of 5 in integer division is 2: 25 + 2 = 27.
        Assert.Equal(25 + 5 / 2, Coins());
        Assert.Equal(0u, Cell(1, 3).CurrentChildIndex);
        Transform tree = Cell(0, 3).currentObstacle;
        host.Click("Cell0_3");
        // Clearing the tree costs 2, back to 25.
        Assert.Equal(25, Coins());
        Assert.False(tree.gameObject.activeSelf);
    }

    [Fact]
    public void CoinsThatCoverAnObstaclesFeeButNotATrackClearItOrBuildOnIt()
    {
        Host host = new Host("train-valley", 1);
        host.Wait(1);
        Level().CoinSequence.currentNumber = 3;
        host.Click("ExcavatorButton");
        Transform rock = Cell(1, 5).currentObstacle;
        host.Click("Cell1_5");
        // 3 coins pay the rock's fee exactly.
        Assert.Equal(0, Coins());
        Assert.False(rock.gameObject.activeSelf);
        Level().CoinSequence.currentNumber = 2;
        Build(host, "Horizontal", 0, 3);
        // The 2 coins left go to the tree's fee on Cell0_3, not to a track.
        Assert.Equal(0, Coins());
        Assert.Equal(1u, Cell(0, 3).CurrentChildIndex);
    }

    [Fact]
    public void AStationNeverSendsATrainToItself()
    {
        Host host = new Host("train-valley", 2);
        host.Wait(1);
        var stations = Level().Stations;
        for (int i = 0; i < stations.Count; i++)
            for (int k = 0; k < 10; k++)
            {
                // SpawnTrain is called by hand ten times per station to sample its choice of
                // destination.
                stations[i].SpawnTrain(i);
                // The train's colour index must differ from the station's own colour.
                Assert.NotEqual(stations[i].pancardColorIndex, (int)stations[i].spawnedTrain.GetComponent<ObjectSequence>().CurrentChildIndex);
            }
    }

    [Fact]
    public void ATrainWithoutRailUnderItsFrontExplodes()
    {
        Host host = new Host("train-valley", 1);
        host.Wait(1);
        Station station = Level().Stations.First(s => s.canClick);
        // With no track built, the train explodes at once.
        StartNextTrain(host);
        host.Wait(0.1f);
        Assert.Null(Find<Train>());
        Assert.Null(Find<Trailer>());
        Assert.True(station.explosionFX.isPlaying);
    }

    [Fact]
    public void TrainsThatRunIntoEachOtherBothExplode()
    {
        Host host = Level1Track(false);
        Train first = StartNextTrain(host);
        while (!first.ActionButton.gameObject.activeInHierarchy) host.Wait(0.1f);
        host.Click(first.ActionButton.name);
        // The second train runs into the first, which stopped at the action-button click.
        StartNextTrain(host);
        host.Wait(3);
        Assert.Empty(Object.FindObjectsOfType<Train>());
        Assert.Contains(host.Log, l => l.StartsWith("Destroed by"));
    }

    [Fact]
    public void JunctionArrowsSwitchOnlyWhileNoTrainIsOnItAndTwoTrainsOnItBothExplode()
    {
        Host host = Level1Track(true);
        Shape shape = Find<Shape>();
        host.Click("Arrow1");
        Assert.Same(shape.Arrows[1], shape.lastTarget);
        Assert.True(shape.Arrows[1].GetChild(0).gameObject.activeSelf);
        Assert.False(shape.Arrows[0].GetChild(0).gameObject.activeSelf);

        Train first = StartNextTrain(host);
        while (!shape.trainOverlaping || !first.ActionButton.gameObject.activeInHierarchy) host.Wait(0.02f);
        host.Click(first.ActionButton.name);
        Transform route = shape.lastTarget;
        host.Click(shape.Arrows.First(a => a != route).name);
        // Clicking the other arrow is ignored while a train overlaps the junction.
        Assert.Same(route, shape.lastTarget);

        StartNextTrain(host);
        host.Wait(3);
        // The second train reaches the occupied junction, and both trains explode.
        Assert.Contains("Bad way...destroy!", host.Log);
        Assert.Empty(Object.FindObjectsOfType<Train>());
        Transform other = shape.Arrows.First(a => a != route);
        host.Click(other.name);
        // Once the trains are gone, the arrows switch again.
        Assert.Same(other, shape.lastTarget);
    }

    [Fact]
    public void ALaunchedTrainsStationButtonStaysHidden()
    {
        Host host = Level1Track(false);
        Train train = StartNextTrain(host);
        Station station = Level().Stations.First(s => s.spawnedTrain == train);
        host.Wait(2);
        // The button stays hidden while the train is out.
        Assert.False(station.button.gameObject.activeSelf);
    }

    [Fact]
    public void ATrainRunningIntoTheWagonsOfATrainThatArrivedExplodes()
    {
        Host host = Level1Track(false);
        // The first train waits paused till the other station holds a train, which then meets its wagons.
        Train first = StartNextTrain(host);
        Station next = Level().Stations.First(s => s.spawnedTrain != first);
        while (!first.ActionButton.gameObject.activeInHierarchy) host.Wait(0.1f);
        host.Click(first.ActionButton.name);
        while (!next.canClick) host.Wait(0.1f);
        host.Click(first.ActionButton.name);
        while (first != null || !next.button.gameObject.activeInHierarchy) host.Wait(0.1f);
        host.Click(next.name + "/Button");
        host.Wait(2);
        Assert.Contains("Destroed by trailer", host.Log);
        Assert.Empty(Object.FindObjectsOfType<Train>());
    }

    [Fact]
    public void ATrainEnteringAJunctionByTheSelectedExitTakesAnotherOne()
    {
        Host host = Level1Track(true, 2);
        Shape shape = Find<Shape>();
        host.Click("Arrow1");
        Train train = StartNextTrain(host);
        // Seed 2 starts the train at the station whose goodPoint.y is 9.
        Assert.Equal(9, Level().Stations.First(s => s.spawnedTrain == train).goodPoint.y);
        while (!shape.trainOverlaping) host.Wait(0.02f);
        // The exit the train came in by is not kept as its route.
        Assert.NotSame(shape.Arrows[1], shape.lastTarget);
    }

    [Fact]
    public void InEditModeSettingACellsObstacleTypePlacesOrRemovesItAndPlayRunsOnlyTheEditedLevelsCopy()
    {
        Host host = new Host("train-valley", 0, edit: true);
        // Setting the type to ROCK instantiates a rock in the cell.
        host.Set("Level1/Grid/Cell0_0", "TrainCell", "currentObstacleType", "ROCK");
        Assert.Contains("Rock(Clone)", host.Show("Level1/Grid/Cell0_0"));
        host.Set("Level1/Grid/Cell1_5", "TrainCell", "currentObstacleType", "NONE");
        Assert.DoesNotContain("Rock", host.Show("Level1/Grid/Cell1_5"));
        // Edit mode runs no stations.
        Assert.Empty(Object.FindObjectsOfType<Station>());
        host.Execute("play");
        host.Wait(2);
        Assert.NotEmpty(Object.FindObjectsOfType<Station>());
        // Every station belongs to the clone, not to the edited level.
        Assert.All(Object.FindObjectsOfType<Station>(), s => Assert.Equal("Level1(Clone)", s.transform.root.name));
        Assert.Contains("Rock(Clone)", host.Show("Level1(Clone)/Grid/Cell0_0"));
    }
}
