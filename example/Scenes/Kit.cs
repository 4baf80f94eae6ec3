// Building blocks for the example host's scenes and prefabs: what Unity reads from its scene and prefab files.
using System;
using System.Collections.Generic;
using Bone2D;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Kit
{
    public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // SetParent with worldPositionStays false keeps the local values, so x and y are measured
        // from the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static RectTransform UI(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        // Adding RectTransform at construction gives the object a RectTransform in place of a
        // plain Transform, which is why the cast on the next line holds.
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        if (parent != null) rt.SetParent(parent, false);
        // Position and size are in UI pixels around the parent's anchor. The default size is 100 x
        // 100.
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        // Layer 5 is Unity's built-in UI layer.
        go.layer = 5;
        return rt;
    }

    public static Image Image(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
        => UI(name, parent, x, y, w, h).gameObject.AddComponent<Image>();

    public static Button Button(string name, Transform parent, UnityAction onClick, float x = 0, float y = 0)
    {
        var image = Image(name, parent, x, y);
        var button = image.gameObject.AddComponent<Button>();
        // onClick may be null, so a caller can add the listener later once the button exists, as
        // the capsule and decoration buttons in Level2 do.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        // Every text is 400 x 100 at the parent's centre with font size 40, and only the string
        // varies.
        var t = UI(name, parent, 0, 0, 400, 100).gameObject.AddComponent<Text>();
        t.text = text;
        t.fontSize = 40;
        return t;
    }

    public static Transform Canvas()
    {
        var canvas = UI("Canvas", null, 0, 0, 1280, 720);
        canvas.gameObject.tag = "Canvas";
        // At 0.01 scale, one world unit equals 100 canvas pixels, so 1280 x 720 spans 12.8 x 7.2
        // units.
        canvas.localScale = Vector3.one * 0.01f;
        canvas.gameObject.AddComponent<Canvas>();
        return canvas;
    }

    public static Camera Camera()
    {
        var go = Go("Main Camera", null, 0, 0);
        // Placed at z -10, the camera sees objects at z 0. The MainCamera tag is what Camera.main
        // looks for.
        go.transform.position = new Vector3(0, 0, -10);
        go.tag = "MainCamera";
        return go.AddComponent<Camera>();
    }

    public static Armature Armature(GameObject on, params (string name, float seconds)[] animations)
    {
        var armature = on.AddComponent<Armature>();
        // Animations are added in argument order, so each one's position in the list is its index.
        foreach (var a in animations) armature.animations.Add(new Armature.AnimationData(a.name, a.seconds));
        return armature;
    }

    public static Slot Slot(string name, Transform parent, int count, int displayIndex = 0)
    {
        var slot = Go(name, parent).AddComponent<Slot>();
        // The displays are children named after the slot, for example door_0 and door_1.
        // displayIndex is set only after they exist.
        for (int i = 0; i < count; i++) Go(name + "_" + i, slot.transform).AddComponent<SpriteRenderer>();
        slot.displayIndex = displayIndex;
        return slot;
    }

    public static ParticleSystem Particles(string name, Transform parent)
        => Go(name, parent).AddComponent<ParticleSystem>();

    // A one-off effect: no loop, and it waits for Play unless playOnAwake.
    public static ParticleSystem Burst(string name, Transform parent, float duration = 5, bool playOnAwake = false)
    {
        var particles = Particles(name, parent);
        // main is one of Unity's module structs, which write through to the particle system, so
        // the settings below apply even though main is a local copy.
        var main = particles.main;
        main.loop = false;
        main.duration = duration;
        main.playOnAwake = playOnAwake;
        return particles;
    }

    // A full-screen popup's shell: a black mask and a container with its background.
    public static RectTransform Alert(string name, out Image mask, out RectTransform container)
    {
        var root = UI(name, null, 0, 0, 1280, 720);
        // Unlike the popups in Level1, this mask is fully opaque black.
        mask = Image("mask", root, 0, 0, 1280, 720);
        mask.color = Color.black;
        // The 700 x 450 container gets a background of the same size. Both the mask and the
        // container are handed back through out parameters.
        container = UI("container", root, 0, 0, 700, 450);
        Image("bg", container, 0, 0, 700, 450);
        return root;
    }

    public static T Box<T>(T on, float w, float h) where T : Component
    {
        // The collider size is in the object's local units, and the component passed in is
        // returned so the call can be chained into an assignment.
        var box = on.gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        return on;
    }
}
