/*
 * Builds the ticket scene on a TicketNumberGameManager: an ascending/descending arrow, three slots
 * along the top, and three tickets along the bottom, each with a colour and three digits.
 */
using UnityEngine;
using EduUtils.Visual;
using static Kit;

public static class TicketScene
{
    [Scene("ticket")]
    static void Build()
    {
        MainCamera();
        TicketNumberGameManager game = Add<TicketNumberGameManager>("TicketNumberGameManager");
        game.life = Lives(3, -7, 4);
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.arrow = Seq("Arrow", 0, 0.5f, null, "ascending", "descending");
        game.trainTicketHover = new SpriteRenderer[3];
        game.tickets = new TrainTicketPrefabScript[3];
        game.ticketColor = new ObjectSequence[3];
        for (int i = 0; i < 3; i++)
        {
            game.trainTicketHover[i] = Sprite("Slot" + i, -4 + 4 * i, 2.5f);
            TrainTicketPrefabScript ticket = Sprite("Ticket" + i, -4 + 4 * i, -2.5f).gameObject.AddComponent<TrainTicketPrefabScript>();
            // Gives the ticket a 2 x 1 rectangular collider centred on it.
            ticket.gameObject.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1, -0.5f), new Vector2(1, -0.5f), new Vector2(1, 0.5f), new Vector2(-1, 0.5f) };
            game.ticketColor[i] = Seq("Color", 0, 0, ticket.transform, "red", "green", "blue");
            ticket.numbers = new ObjectSequence[3];
            // The digits sit at x = 0.4d - 0.4, that is -0.4, 0 and 0.4.
            for (int d = 0; d < 3; d++) ticket.numbers[d] = Digits("digit" + d, 0.4f * d - 0.4f, 0, ticket.transform);
            game.tickets[i] = ticket;
        }
        game.starFX = CleanedEffect("Stars").GetComponent<ParticleSystem>();
        game.toAsk = 3;
    }
}
