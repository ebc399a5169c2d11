/*
 * Plays the ticket game by clicking its three tickets in the order the arrow asks, and reads lives
 * from the sprite renderers under the life object. Order sorts by ticketNumber and reverses the
 * result when the arrow shows child 1. The tests cover a three-round win with the direction
 * alternating, the shake and single life cost of a wrong pick, and how SetNumber hides leading
 * zeros.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TicketTests
{
    static TicketNumberGameManager Game() => Object.FindObjectOfType<TicketNumberGameManager>();

    /// <summary>The tickets in the order the arrow asks: ascending (0) or descending (1).</summary>
    static TrainTicketPrefabScript[] Order()
    {
        TicketNumberGameManager game = Game();
        TrainTicketPrefabScript[] up = game.tickets.OrderBy(t => t.ticketNumber).ToArray();
        return game.arrow.CurrentChildIndex == 0 ? up : up.Reverse().ToArray();
    }

    static int Lives() => Game().life.GetComponentsInChildren<SpriteRenderer>().Length;

    [Fact]
    public void PickingDistinctNumbersInTheArrowsAlternatingOrderFillsTheSlotsAndWins()
    {
        Host host = new Host("ticket", 1);
        TicketNumberGameManager game = Game();
        for (int round = 0; round < 3; round++)
        {
            Assert.Null(host.Result);
            // Rounds 0 and 2 ask ascending, round 1 descending.
            Assert.Equal((uint)(round % 2), game.arrow.CurrentChildIndex);
            TrainTicketPrefabScript[] order = Order();
            // Distinct numbers make the order unambiguous.
            Assert.Equal(3, order.Select(t => t.ticketNumber).Distinct().Count());
            foreach (TrainTicketPrefabScript ticket in order) host.Click(ticket.name);
            host.Wait(0.6f);
            // By 0.6 seconds each ticket sits on its slot.
            for (int i = 0; i < 3; i++) Assert.Equal(game.trainTicketHover[i].transform.position, order[i].transform.position);
            host.Wait(2.5f);
        }
        Assert.Equal(1, host.Result);
    }

    [Fact]
    public void AWrongTicketShakesAndCostsALifeOnceUntilTheNextRightPick()
    {
        Host host = new Host("ticket", 2);
        TrainTicketPrefabScript[] order = Order();
        host.Click(order[2].name);
        host.Wait(0.1f);
        // The wrong ticket turns while it shakes, then settles back to 0.
        Assert.NotEqual(0, order[2].transform.eulerAngles.z);
        host.Wait(0.6f);
        Assert.Equal(0, order[2].transform.eulerAngles.z, 3);
        host.Click(order[2].name);
        Assert.Equal(2, Lives());
        host.Click(order[1].name);
        Assert.Equal(1, Lives());
        host.Click(order[0].name);
        // After a right pick, the same wrong ticket costs a life again, and that last life ends
        // the game.
        host.Click(order[2].name);
        Assert.Equal(0, host.Result);
    }

    [Fact]
    public void LeadingZerosOfATicketNumberAreHidden()
    {
        new Host("ticket", 3);
        TrainTicketPrefabScript ticket = Game().tickets[0];
        int small = 0;
        for (int i = 0; i < 400; i++)
        {
            int n = ticket.SetNumber();
            if (n < 10) small++;
            // Digits are read most significant first: 47 shows as 0, 4, 7 with the first one
            // hidden.
            Assert.Equal(n, ticket.numbers.Aggregate(0, (a, d) => a * 10 + (int)d.CurrentChildIndex));
            Assert.Equal(n >= 100, ticket.numbers[0].gameObject.activeSelf);
            Assert.Equal(n >= 10, ticket.numbers[1].gameObject.activeSelf);
            // Only n = 0 may hide the ones digit.
            Assert.True(n == 0 || ticket.numbers[2].gameObject.activeSelf);
        }
        // 400 draws must include a number below 10, so the hidden-tens case is exercised.
        Assert.NotEqual(0, small);
    }
}
