/*
 * Builds a scene with two clickable forms, one asking 7 and one asking 42. Each form holds a
 * number component with a one-digit and a two-digit layout under their own hovers. Each form's
 * mouse events go to FormsExample, which drives the hovers and digits on click.
 */
using UnityEngine;
using EduUtils.Events;
using EduUtils.Visual;
using static Kit;

/// <summary>
/// The FormsMath components' library example: a click on a form starts its hovers' blinking, the
/// next stops it and shows the form's digits; CheckForm's answer is logged after each click.
/// </summary>
public class FormsExample : MonoBehaviour
{
    public FormsMathForm[] forms;

    void Start()
    {
        // Each form's hover length, number and shown value are set before its click handler is
        // attached.
        foreach (FormsMathForm form in forms)
        {
            form.SetHoverLenghtAndNumber();
            form.SetNumberForm(form.askedNumber);
            form.gameObject.AddComponent<FormsMathFormEvent>().MouseEvent += OnForm;
        }
    }

    void OnForm(FormsMathForm form, MouseEventType type)
    {
        if (type != MouseEventType.CLICK) return;
        FormsMathFormNumber number = form.numberScript;
        // The one-digit hover is wrapped in a one-element array so that both cases run through the
        // same loop.
        FormsMathFormNumberHover[] hovers = number.oneDigit ? new[] { number.oneDigitHover } : number.twoDigitHover;
        // The first hover alone decides. If it has no colour tween, blinking starts; otherwise
        // every hover's blinking stops and the digits are shown.
        bool blink = hovers[0].colorTween == null;
        number.SetHoverActive(true);
        foreach (FormsMathFormNumberHover hover in hovers) hover.HoverChangeColor(blink);
        if (!blink) number.SetNumberActive(true);
        Debug.Log(form.name + " CheckForm: " + form.CheckForm());
    }
}

public static class FormsScene
{
    [Scene("forms")]
    static void Build()
    {
        MainCamera();
        Add<FormsExample>("FormsExample").forms = new[] { Form("Form1", -3, 7), Form("Form2", 3, 42) };
    }

    /// <summary>A form with a one-digit and a two-digit layout, each digit under its hover.</summary>
    static FormsMathForm Form(string name, float x, int asked)
    {
        FormsMathForm form = Clickable<FormsMathForm>(name, x, 0, null, 3, 3);
        form.askedNumber = asked;
        // The asked number is stored on both the form and its number component.
        FormsMathFormNumber number = form.numberScript = Add<FormsMathFormNumber>("Number", 0, 0, form.transform);
        number.askedNumber = asked;
        number.numberSequence = number.gameObject.AddComponent<ObjectSequence>();
        Transform one = Obj("One", 0, 0, number.transform).transform, two = Obj("Two", 0, 0, number.transform).transform;
        number.oneDigitHover = Hover(0, one);
        number.oneDigitSequence = Digits("Digit", 0, 0, one);
        // The two-digit hovers and digits sit at x -0.5 and 0.5 and are matched by index.
        number.twoDigitHover = new[] { Hover(-0.5f, two), Hover(0.5f, two) };
        number.twoDigitSequence = new[] { Digits("Digit0", -0.5f, 0, two), Digits("Digit1", 0.5f, 0, two) };
        return form;
    }

    static FormsMathFormNumberHover Hover(float x, Transform parent)
    {
        FormsMathFormNumberHover hover = Sprite("Hover", x, 0, parent).gameObject.AddComponent<FormsMathFormNumberHover>();
        hover.hoverRenderer = hover.GetComponent<SpriteRenderer>();
        return hover;
    }
}
