using UnityEngine;
using EduUtils.Visual;
using static Kit;

public static class AnimalWeightScene
{
    // name, weight, unit (0 g, 1 kg, 2 t), enters from the right
    static readonly (string, int, int, bool)[] Animals =
    {
        ("Hamster", 30, 0, false), ("Cat", 4, 1, true), ("Dog", 25, 1, false), ("Cow", 600, 1, true), ("Elephant", 5, 2, false),
    };

    [Scene("animal-weight")]
    static void Build()
    {
        MainCamera();
        AnimaleWeightGameManager game = Add<AnimaleWeightGameManager>("AnimaleWeightGameManager");
        game.life = Lives(3, -7, 4);
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.left = Obj("Left", -11, 0).transform;
        game.middle = Obj("Middle", 0, 0).transform;
        game.right = Obj("Right", 11, 0).transform;
        game.animal = Obj("Animal", -11, 0).AddComponent<ObjectSequence>();
        foreach (var (name, weight, unit, right) in Animals)
        {
            AnimaleWeightAnimal a = Sprite(name, 0, 0, game.animal.transform).gameObject.AddComponent<AnimaleWeightAnimal>();
            a.weight = weight;
            a.right = right;
            a.g = unit == 0;
            a.kg = unit == 1;
            a.t = unit == 2;
        }
        game.labels = new AnimalWeightLabel[3];
        for (int i = 0; i < 3; i++)
        {
            AnimalWeightLabel label = Clickable<AnimalWeightLabel>("Label" + i, -5 + 5 * i, -3, null, 3, 1.5f);
            label.number = Obj("Number", 0, 0, label.transform).AddComponent<ObjectSequence>();
            label.oneDigit = Layout(label, 1)[0];
            label.twoDigits = Layout(label, 2);
            label.treeDigits = Layout(label, 3);
            label.text = Seq("Text", 0, 0, label.transform, "g", "kg", "t");
            game.labels[i] = label;
        }
        game.text = game.labels[0].text;
        game.bubbleFX = Effect("Bubbles");
        game.bubblePos = Obj("BubblePos", 0, 1.5f).transform;
        game.toAsk = 3;
    }

    /// <summary>The number's layout child for the digit count, its digits 0.3 apart.</summary>
    static ObjectSequence[] Layout(AnimalWeightLabel label, int digits)
    {
        Transform layout = Obj(digits.ToString(), 0, 0, label.number.transform).transform;
        ObjectSequence[] seqs = new ObjectSequence[digits];
        for (int d = 0; d < digits; d++) seqs[d] = Digits("digit" + d, 0.3f * d, 0, layout);
        return seqs;
    }
}
