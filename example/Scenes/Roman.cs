using UnityEngine;
using static Kit;

public static class RomanScene
{
    static readonly string[] Numerals = { "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X" };

    [Scene("roman")]
    static void Build()
    {
        MainCamera();
        RomanNumberGameManager game = Add<RomanNumberGameManager>("RomanNumberGameManager");
        game.life = Lives(3, -7, 4);
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        // Numeral index n stands for the value n + 1, since index 0 is I.
        game.romanNumbers = Seq("Numeral", 0, 2, null, Numerals);
        game.buttonsNumber = new ButtonNumber[3];
        for (int i = 0; i < 3; i++)
        {
            // Three answer buttons at x -4, 0 and 4.
            ButtonNumber button = Clickable<ButtonNumber>("Button" + i, -4 + 4 * i, -2, null, 2, 2);
            button.number = Seq("Number", 10, 0, 0, button.transform, 1);
            game.buttonsNumber[i] = button;
        }
        game.poofFX = Effect("Poof");
        game.toAsk = 3;
    }
}
