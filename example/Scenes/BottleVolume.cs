using UnityEngine;
using EduUtils.Visual;
using static Kit;

public static class BottleVolumeScene
{
    static readonly (string, string)[] Volumes = { ("250", "ml"), ("500", "ml"), ("2", "l") };

    [Scene("bottle-volume")]
    static void Build()
    {
        MainCamera();
        BottleVolumeGameManager game = Add<BottleVolumeGameManager>("BottleVolumeGameManager");
        game.life = Lives(3, -7, 4);
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        int n = Volumes.Length;
        game.bottles = new ObjectSequence[n];
        game.labels = new ObjectSequence[n];
        game.labelsInitPos = new Transform[n];
        for (int i = 0; i < n; i++)
        {
            float x = -5 + 5 * i;
            game.bottles[i] = Clickable<ObjectSequence>("Bottle" + i, x, 1, null, 2, 3);
            game.labels[i] = Clickable<ObjectSequence>("Label" + i, x, -3, null, 2, 1);
            game.labelsInitPos[i] = Obj("LabelPos" + i, x, -3).transform;
            foreach (var (number, unit) in Volumes)
            {
                Seq(number + unit, 0, 0, game.bottles[i].transform, "red", "green", "blue");
                BottleVolumeLabel label = Add<BottleVolumeLabel>(number + unit, 0, 0, game.labels[i].transform);
                label.number = Seq("Number", -0.3f, 0, label.transform, number);
                label.text = Seq("Text", 0.5f, 0, label.transform, unit);
            }
        }
        game.toAsk = 2;
    }
}
