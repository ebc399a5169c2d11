/*
 * Checks one shape's number in the forms scene. A first click sets its two-digit hover blinking at
 * mid alpha with the digits hidden, and a second click turns the hover white and shows 4 and 2.
 * Each click logs CheckForm with its result.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FormsTests
{
    [Fact]
    public void AClickStartsTheFormsBlinkingTheNextStopsItAndShowsItsDigits()
    {
        Host host = new Host("forms", 1);
        FormsMathFormNumber number = host.Find("Form2").GetComponent<FormsMathForm>().numberScript;
        Assert.Equal(1u, number.numberSequence.CurrentChildIndex);
        host.Click("Form2");
        host.Wait(0.5f);
        Assert.All(number.twoDigitHover, h => Assert.InRange(h.hoverRenderer.color.a, 0.4f, 0.6f));
        Assert.False(number.twoDigitSequence[0].gameObject.activeSelf);
        host.Click("Form2");
        Assert.All(number.twoDigitHover, h => Assert.Equal(Color.white, h.hoverRenderer.color));
        Assert.Equal(new uint[] { 4, 2 }, number.twoDigitSequence.Select(s => s.CurrentChildIndex));
        host.Click("Form1");
        Assert.Equal(new[] { "Form2 CheckForm: False", "Form2 CheckForm: True", "Form1 CheckForm: False" }, host.Log);
    }
}
