/*
 * Builds the chair scene. For each of the two distributive-law layouts it lays out a row of token
 * sprites, digit terms and sign toggles, and puts a clickable chair on every digit term. Every
 * chair and nine number buttons then go into one button list for the ChairCalculationGameManager.
 * Each term's display and its chair's display both go into that term's ChairSign list, while
 * signWithChairs holds only the term displays.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;
using static Kit;

public static class ChairScene
{
    // a, b, c: the three terms; s: the sign (0 -, 1 +); other tokens are fixed sprites.
    static readonly string[] Layouts = { "( a s b ) x c = a x c s b x c", "c x ( a s b ) = c x a s c x b" };

    [Scene("chair")]
    static void Build()
    {
        MainCamera();
        ChairCalculationGameManager game = Add<ChairCalculationGameManager>("ChairCalculationGameManager");
        game.life = Lives(3, -7, 4);
        game.clickFX = Clip("click");
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.starSpawnPos = Obj("StarSpawnPos", 0, 2).transform;
        game.starsFX = Effect("Stars");
        game.questionType = Obj("Question", 0, 1).AddComponent<ObjectSequence>();
        List<ChairButtonController> buttons = new List<ChairButtonController>();
        for (int l = 0; l < Layouts.Length; l++)
        {
            ChairQuestionType question = Add<ChairQuestionType>("Layout" + l, 0, 0, game.questionType.transform);
            // The keys are the term tokens; any other token, brackets and '=' included, is drawn
            // as a plain sprite named after itself.
            Dictionary<string, List<ChairSign>> terms = new Dictionary<string, List<ChairSign>> { ["a"] = new(), ["b"] = new(), ["c"] = new(), ["s"] = new() };
            List<ChairSign> withChairs = new List<ChairSign>();
            string[] tokens = Layouts[l].Split(' ');
            for (int k = 0; k < tokens.Length; k++)
            {
                string t = tokens[k];
                // Slot k sits at -7.7 + 1.1k. In the 15-token first layout, token 0 is at -7.7 and
                // token 14 at 7.7, so the row is centred.
                float x = -7.7f + 1.1f * k;
                if (!terms.ContainsKey(t))
                {
                    Sprite(t, x, 0, question.transform);
                    continue;
                }
                // The sign cycles 0..1 over '-' and '+', matching the layout comment; a, b and c
                // show digits with range 1..9.
                ChairSign sign = (t == "s" ? Seq(t, x, 0, question.transform, "-", "+") : Digits(t, x, 0, question.transform)).gameObject.AddComponent<ChairSign>();
                sign.sign = sign.GetComponent<ObjectSequence>();
                sign.maxRange = t == "s" ? 1 : 9;
                sign.minRange = t == "s" ? 0 : 1;
                terms[t].Add(sign);
                if (t == "s") continue;
                ChairButtonController chair = Clickable<ChairButtonController>("Chair" + k, x, 0, question.transform);
                chair.chair = true;
                chair.number = Digits("Number", 0, 0, chair.transform);
                // The chair gets a ChairSign of its own over its number display. It is added to
                // the same term list right after the term, so each term list alternates term,
                // chair.
                sign.chair = chair.gameObject.AddComponent<ChairSign>();
                sign.chair.sign = chair.number;
                terms[t].Add(sign.chair);
                withChairs.Add(sign);
                buttons.Add(chair);
            }
            question.terms1 = terms["a"].ToArray();
            question.terms2 = terms["b"].ToArray();
            question.termsMultipli = terms["c"].ToArray();
            question.signs = terms["s"].ToArray();
            question.signWithChairs = withChairs.ToArray();
            question.numberChair = 2;
        }
        // Nine number buttons at x = -9.5 + 1.9v (v 1 at -7.6, v 9 at 7.6), each set to child
        // index v. They come after all the chairs in the button list.
        for (int v = 1; v <= 9; v++)
        {
            ChairButtonController button = Clickable<ChairButtonController>("Button" + v, -9.5f + 1.9f * v, -3, null, 1.2f, 1.2f);
            button.button = true;
            button.number = Digits("Number", 0, 0, button.transform);
            button.number.setCurrentChildIndex(v);
            buttons.Add(button);
        }
        game.buttons = buttons.ToArray();
        game.toAsk = 3;
    }
}
