using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;

/// <summary>
/// What every scene builder shares: objects placed under a parent, digit sequences, clickable
/// objects with their own collider, prefabs kept out of the scene, audio clips and the camera.
/// Positions are local to the parent.
/// </summary>
public static class Kit
{
    public static GameObject Obj(string name, float x = 0, float y = 0, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static T Add<T>(string name, float x = 0, float y = 0, Transform parent = null) where T : Component
    {
        return Obj(name, x, y, parent).AddComponent<T>();
    }

    public static SpriteRenderer Sprite(string name, float x = 0, float y = 0, Transform parent = null)
    {
        return Add<SpriteRenderer>(name, x, y, parent);
    }

    /// <summary>An object with a sprite and a box collider of its own, so it can be clicked.</summary>
    public static GameObject Clickable(string name, float x = 0, float y = 0, Transform parent = null, float w = 1, float h = 1)
    {
        GameObject go = Sprite(name, x, y, parent).gameObject;
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return go;
    }

    public static T Clickable<T>(string name, float x = 0, float y = 0, Transform parent = null, float w = 1, float h = 1) where T : Component
    {
        return Clickable(name, x, y, parent, w, h).AddComponent<T>();
    }

    /// <summary>A sequence whose children, one sprite each, bear the given names.</summary>
    public static ObjectSequence Seq(string name, float x, float y, Transform parent, params string[] children)
    {
        ObjectSequence seq = Obj(name, x, y, parent).AddComponent<ObjectSequence>();
        foreach (string child in children) Sprite(child, 0, 0, seq.transform);
        return seq;
    }

    /// <summary>A sequence of count children named first, first + 1, ...</summary>
    public static ObjectSequence Seq(string name, int count, float x = 0, float y = 0, Transform parent = null, int first = 0)
    {
        string[] names = new string[count];
        for (int i = 0; i < count; i++) names[i] = (first + i).ToString();
        return Seq(name, x, y, parent, names);
    }

    public static ObjectSequence Digits(string name, float x = 0, float y = 0, Transform parent = null)
    {
        return Seq(name, 10, x, y, parent);
    }

    /// <summary>A number display of the given digit count, most significant digit first.</summary>
    public static ObjectSequenceNumberDisplay Number(string name, int digits, float x = 0, float y = 0, Transform parent = null, float spacing = 0.5f)
    {
        ObjectSequenceNumberDisplay display = Add<ObjectSequenceNumberDisplay>(name, x, y, parent);
        display.numbers = new ObjectSequence[digits];
        for (int i = 0; i < digits; i++) display.numbers[i] = Digits("digit" + i, i * spacing, 0, display.transform);
        return display;
    }

    /// <summary>An object kept out of the scene, as a prefab: only its copies live.</summary>
    public static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        Engine.MakePrefab(go);
        return go;
    }

    public static T Prefab<T>(string name) where T : Component
    {
        return Prefab(name).AddComponent<T>();
    }

    /// <summary>A particle effect prefab; cleaned ones remove themselves after they played.</summary>
    public static ParticleSystem Effect(string name, float duration = 1f)
    {
        ParticleSystem ps = Prefab<ParticleSystem>(name);
        ps.duration = duration;
        return ps;
    }

    public static ParticleSystemCleaner CleanedEffect(string name, float duration = 1f)
    {
        return Effect(name, duration).gameObject.AddComponent<ParticleSystemCleaner>();
    }

    public static AudioClip Clip(string name, float seconds = 0.5f)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    public static Camera MainCamera(float size = 5, float x = 0, float y = 0)
    {
        Camera cam = Add<Camera>("Main Camera", x, y);
        cam.transform.position = new Vector3(x, y, -10);
        cam.orthographicSize = size;
        cam.tag = "MainCamera";
        return cam;
    }

    /// <summary>The lives, one child each.</summary>
    public static LifeHUD Lives(int count, float x = 0, float y = 0)
    {
        LifeHUD hud = Add<LifeHUD>("Lives", x, y);
        for (int i = 0; i < count; i++) Sprite("life" + i, i * 0.6f, 0, hud.transform);
        return hud;
    }
}
