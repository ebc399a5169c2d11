/*
 * Plays the Roman-number game by clicking buttons, split by whether they hold the manager's
 * goodNumber. Lives counts the sprite renderers under the life object, so a lost life has to
 * remove or deactivate one. Three right picks win; each wrong button costs one life only once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RomanTests
{
    static ButtonNumber[] Buttons(bool right)
    {
        RomanNumberGameManager game = Object.FindObjectOfType<RomanNumberGameManager>();
        return game.buttonsNumber.Where(b => (b.buttonNumber == game.goodNumber) == right).ToArray();
    }

    static int Lives() => Object.FindObjectOfType<RomanNumberGameManager>().life.GetComponentsInChildren<SpriteRenderer>().Length;

    [Fact]
    public void RightPicksOverToAskRoundsWin()
    {
        Host host = new Host("roman", 1);
        for (int round = 0; round < 3; round++)
        {
            Assert.Null(host.Result);
            host.Click(Buttons(true)[0].name);
            host.Wait(5);
        }
        Assert.Equal(1, host.Result);
    }

    [Fact]
    public void EachWrongPickCostsOneLifeOnceAndTheLastLifeLoses()
    {
        Host host = new Host("roman", 2);
        ButtonNumber[] wrong = Buttons(false);
        host.Click(wrong[0].name);
        // A second click on the same wrong button costs nothing more.
        host.Click(wrong[0].name);
        Assert.Equal(2, Lives());
        host.Click(wrong[1].name);
        Assert.Equal(1, Lives());
        // A right pick moves the game on, and the next round's wrong pick takes the last life.
        host.Click(Buttons(true)[0].name);
        host.Wait(5);
        Assert.Null(host.Result);
        host.Click(Buttons(false)[0].name);
        Assert.Equal(0, host.Result);
    }
}
