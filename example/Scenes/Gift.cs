/*
 * Builds the gift scene: a toy picture and a wrapping picture, a question of two numbers with its
 * value settings, and three clickable answer numbers under gift sprites. Each number can show one
 * or two digits.
 */
using UnityEngine;
using EduUtils.Visual;
using static Kit;

public static class GiftScene
{
    [Scene("gift")]
    static void Build()
    {
        MainCamera();
        GiftGameManager game = Add<GiftGameManager>("GiftGameManager");
        game.life = Lives(3, -7, 4);
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.toy = Seq("Toy", -2, 0.5f, null, "car", "doll", "ball", "bear");
        game.gift = Seq("Present", 2, 0.5f, null, "red", "green", "blue");
        game.question = Add<GiftQuestion>("Question", 0, 3);
        game.question.terms = new[] { Number(Obj("Term0", -1.5f, 0, game.question.transform)), Number(Obj("Term1", 1.5f, 0, game.question.transform)) };
        game.question.numberSet = new[] { 2, 3, 4, 5 };
        game.question.minRange = 1;
        game.question.maxRange = 5;
        game.question.badNumberToAdd = 6;
        game.answers = Add<GiftAnswer>("Answers");
        game.answers.question = game.question;
        game.answers.toys = new[] { game.toy };
        game.answersNumber = new GiftTypeNumber[3];
        // The gifts sit at x -4, 0 and 4.
        for (int i = 0; i < 3; i++)
            game.answersNumber[i] = Number(Clickable("Number", 0, 0, Sprite("Gift" + i, -4 + 4 * i, -2.5f).transform, 2, 2));
        // Clone makes a second array over the same three numbers, so reordering one array leaves
        // the other as built.
        game.answers.answers = (GiftTypeNumber[])game.answersNumber.Clone();
        game.starFX = CleanedEffect("Stars").GetComponent<ParticleSystem>();
        game.toAsk = 3;
    }

    /// <summary>A number with a one-digit and a two-digit layout.</summary>
    static GiftTypeNumber Number(GameObject go)
    {
        GiftTypeNumber number = go.AddComponent<GiftTypeNumber>();
        number.gameObjectSequence = go.AddComponent<ObjectSequence>();
        number.starPos = go.transform;
        // Two child layouts are made: Digits1 with one digit, and Digits2 with two digits at x 0
        // and 0.5. The number's own ObjectSequence sits on the object above them.
        for (int d = 1; d <= 2; d++)
        {
            GiftNumber layout = Add<GiftNumber>("Digits" + d, 0, 0, go.transform);
            layout.numbers = new ObjectSequence[d];
            for (int i = 0; i < d; i++) layout.numbers[i] = Digits("digit" + i, 0.5f * i, 0, layout.transform);
        }
        return number;
    }
}
