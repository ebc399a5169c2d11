/*
 * Unit tests for the shared EduUtils pieces, each starting from a reset Engine. Randomizer draws
 * from its pool without repeats and honours blocks and auto-reset. FadeScreen raises its states in
 * order, MouseEventSystem reports a click only when press and release hit the same object, and
 * LifeHUD removes one life per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual.FadeScreen;
using Xunit;

public class EduUtilsTests
{
    [Fact]
    public void RandomizerDrawsEachNumberOnceAndWithoutAutoResetFailsWhenEmpty()
    {
        Engine.Reset(3);
        // With false as the third argument, the sixth draw throws once the pool of 1 to 5 is used
        // up.
        Randomizer r = new Randomizer(1, 5, false);
        List<int> drawn = Enumerable.Range(0, 5).Select(_ => r.getRandom()).ToList();
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, drawn.OrderBy(n => n));
        Assert.False(r.randomRule.hasNumbersLeft());
        Assert.Throws<InvalidOperationException>(() => r.getRandom());
        r.randomRule.Reset();
        Assert.True(r.randomRule.hasNumbersLeft());
    }

    [Fact]
    public void RandomizerNeverDrawsABlockedNumberUntilReset()
    {
        Engine.Reset(4);
        Randomizer r = new Randomizer(0, 3);
        r.randomRule.addBlock(2);
        // Thirty draws keep excluding the blocked 2 across refills; after Reset removes the block,
        // four draws must include it.
        Assert.DoesNotContain(2, Enumerable.Range(0, 30).Select(_ => r.getRandom()));
        r.randomRule.Reset();
        Assert.Contains(2, Enumerable.Range(0, 4).Select(_ => r.getRandom(false)));
    }

    [Fact]
    public void RandomizerWithAutoResetRefillsItsPool()
    {
        Engine.Reset(5);
        // Built from a three-element array, the pool holds 0, 1 and 2, and six draws give two full
        // permutations, so the pool refills after emptying.
        Randomizer r = new Randomizer(new int[3]);
        List<int> drawn = Enumerable.Range(0, 6).Select(_ => r.getRandom()).ToList();
        Assert.Equal(new[] { 0, 1, 2 }, drawn.Take(3).OrderBy(n => n));
        Assert.Equal(new[] { 0, 1, 2 }, drawn.Skip(3).OrderBy(n => n));
    }

    [Fact]
    public void FadeInOutRaisesItsStatesInOrderAndCoversFullyBetween()
    {
        Engine.Reset();
        FadeScreen screen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Foreground9");
        List<string> seen = new List<string>();
        screen.FadeEvent += (s, state) => seen.Add(state + "@" + s.GetComponent<SpriteRenderer>().color.a);
        screen.FadeInOut(0.2f, 0.1f);
        Engine.Run(1);
        // Each event records its state with the alpha at that moment: the fade-in starts at 0,
        // VISIBLE and OUT are fully covered at 1, and INVISIBLE ends at 0.
        Assert.Equal(new[] { "IN@0", "VISIBLE@1", "OUT@1", "INVISIBLE@0" }, seen);
    }

    [Fact]
    public void ClickOnlyWhenReleasedOverThePressedObject()
    {
        Engine.Reset();
        Camera cam = Kit.MainCamera();
        List<string> events = new List<string>();
        foreach (string name in new[] { "A", "B" })
            Kit.Clickable(name, name == "A" ? -2 : 2, 0).AddComponent<MouseEventSystem>().MouseEvent += (go, type) => events.Add(go.name + ":" + type);
        Engine.Step();
        Input.SetMousePosition(cam.WorldToScreenPoint(new Vector3(-2, 0)));
        Input.SetMouseButton(true);
        Engine.Step();
        Input.SetMousePosition(cam.WorldToScreenPoint(new Vector3(2, 0)));
        Input.SetMouseButton(false);
        Engine.Step();
        // Pressing on A and releasing over B gives A's down and up but no click; pressing and
        // releasing both on B adds a click after up.
        Assert.Equal(new[] { "A:MOUSE_DOWN", "A:UP" }, events);
        events.Clear();
        Input.SetMouseButton(true);
        Engine.Step();
        Input.SetMouseButton(false);
        Engine.Step();
        Assert.Equal(new[] { "B:MOUSE_DOWN", "B:UP", "B:CLICK" }, events);
    }

    [Fact]
    public void LifeHudTakesOneShownLifeAtATime()
    {
        Engine.Reset();
        LifeHUD hud = Kit.Lives(3);
        // Each call returns the lives left and stops at 0 rather than going lower; the first life
        // icon ends up hidden.
        Assert.Equal(new[] { 2, 1, 0, 0 }, Enumerable.Range(0, 4).Select(_ => hud.decreaseLifes()));
        Assert.False(hud.transform.GetChild(0).gameObject.activeSelf);
    }
}
