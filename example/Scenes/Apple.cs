using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EduUtils.Visual;
using static Kit;

/// <summary>
/// The digit games (apple, orange, north-pole, candy, impartirii) and what they share: numbers on
/// digit sequences, rows of AppleQuestion, answer slots with their hovers and the digit buttons.
/// </summary>
public static partial class DigitScenes
{
    static T Num<T>(string name, float x, float y, Transform parent) where T : Component
    {
        return Digits(name, x, y, parent).gameObject.AddComponent<T>();
    }

    static AppleNumber Digit(string name, float x, float y, Transform parent, int min, int max)
    {
        AppleNumber n = Num<AppleNumber>(name, x, y, parent);
        n.number = n.GetComponent<ObjectSequence>();
        n.minNumber = min;
        n.maxNumber = max;
        return n;
    }

    /// <summary>A number's digits, ones first as the rows read them, laid right to left from x; the
    /// leading digit is drawn from 1 to 9, the others from 0 to 9.</summary>
    static AppleNumber[] Term(string name, int digits, float x, Transform row)
    {
        AppleNumber[] t = new AppleNumber[digits];
        for (int i = 0; i < digits; i++) t[i] = Digit(name + i, x - 0.6f * i, 0, row, i == digits - 1 ? 1 : 0, 9);
        return t;
    }

    /// <summary>Sets the ones and tens digits' ranges.</summary>
    static void Range(AppleNumber[] t, int onesMin, int onesMax, int tensMin, int tensMax)
    {
        t[0].minNumber = onesMin;
        t[0].maxNumber = onesMax;
        t[1].minNumber = tensMin;
        t[1].maxNumber = tensMax;
    }

    /// <summary>A row "A op B = R": the terms are its own digits, the result slots start hidden, each
    /// with a hover (normal, bad) at its place.</summary>
    static AppleQuestion Row(string name, float y, int digits, int slots, List<ObjectSequence> hovers)
    {
        AppleQuestion q = Add<AppleQuestion>(name, 0, y);
        q.termen1Raspuns = q.termen1Intrebare = Term("A", digits, -3, q.transform);
        q.termen2Raspuns = q.termen2Intrebare = Term("B", digits, -0.5f, q.transform);
        q.termen3 = Term("R", slots, 2.5f, q.transform);
        q.numberLenght = slots;
        foreach (AppleNumber slot in q.termen3)
        {
            slot.gameObject.SetActive(false);
            hovers.Add(Seq("Hover" + hovers.Count, slot.transform.position.x, y, null, "hover", "bad"));
            hovers[hovers.Count - 1].gameObject.SetActive(false);
        }
        return q;
    }

    /// <summary>The digit buttons 0-9, each its own clickable sequence showing its digit; framed ones
    /// sit in a frame object of their own.</summary>
    static ObjectSequence[] Buttons(float y, bool framed = false)
    {
        ObjectSequence[] buttons = new ObjectSequence[10];
        for (int d = 0; d < 10; d++)
        {
            float x = -6.75f + 1.5f * d;
            Transform frame = framed ? Obj("Key" + d, x, y).transform : null;
            buttons[d] = Clickable<ObjectSequence>("Button" + d, framed ? 0 : x, framed ? 0 : y, frame);
            for (int i = 0; i < 10; i++) Sprite(i.ToString(), 0, 0, buttons[d].transform);
            buttons[d].setCurrentChildIndex(d);
        }
        return buttons;
    }

    /// <summary>Two rows; Host.Variant (0-3) is gameNumber, which picks AppleOrdin's setup, and the
    /// rows are wired to the terms that setup fills.</summary>
    [Scene("apple")]
    static void Apple()
    {
        MainCamera();
        AppleGameManager game = Add<AppleGameManager>("AppleGameManager");
        game.life = Lives(3, -7, 4);
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        List<ObjectSequence> hovers = new List<ObjectSequence>();
        AppleQuestion q1 = game.question1 = Row("Row1", 2, 2, 2, hovers);
        AppleQuestion q2 = game.question2 = Row("Row2", 0.5f, 2, 2, hovers);
        game.asnwers = q1.termen3.Concat(q2.termen3).ToArray();
        game.hovers = hovers.ToArray();
        game.buttons = Buttons(-3);
        AppleOrdin ordin = game.questionScript = Add<AppleOrdin>("AppleOrdin");
        game.gameNumber = Host.Variant;
        AppleNumber[] a = q1.termen1Raspuns, b = q1.termen2Raspuns, c = q2.termen1Raspuns, d = q2.termen2Raspuns;
        switch (Host.Variant)
        {
            case 0:
            case 1:
                // a + b (or a - b), then a + that result.
                ordin.termen1 = a;
                ordin.termen2 = b;
                if (Host.Variant == 0) Range(a, 0, 4, 1, 4);
                q1.adunare = Host.Variant == 0;
                q1.diferenta = Host.Variant == 1;
                q2.termen1Raspuns = a;
                q2.termen2Raspuns = q1.termen3;
                q2.adunare = true;
                break;
            case 2:
                // a + b and c - d, each digit within its own range.
                ordin.questionNumbers = a.Concat(b).Concat(c).Concat(d).ToArray();
                Range(a, 0, 4, 1, 4);
                Range(b, 0, 5, 1, 5);
                Range(c, 5, 9, 5, 9);
                Range(d, 0, 4, 1, 4);
                q1.adunare = true;
                q2.diferenta = true;
                break;
            case 3:
                // a - b and b - d, with the tens of a above b's and b's above d's.
                ordin.termen2 = a;
                ordin.termen1 = b;
                ordin.termen3 = d;
                b[1].maxNumber = 8;
                d[1].maxNumber = 7;
                q2.termen1Raspuns = b;
                q1.diferenta = q2.diferenta = true;
                break;
        }
    }
}
