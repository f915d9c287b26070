/*
 * Helpers that each create one named scene object, component or placeholder asset and hand it back
 * already set up, so MenuScene and Prefabs can lay out whole hierarchies in a few calls. Every
 * object goes through Make, which parents it and optionally deactivates it. The UI, particle and
 * audio helpers add one component on top of that, and Tone synthesises the music clip that Prefabs
 * keeps.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers the scene builders use to put objects together, as the editor would.
/// </summary>
public static class Build
{
    /// <summary>
    /// These layer indices are shared with Host.Boot, which names them, and with Prefabs, which
    /// turns GroundLayer into a bit mask (1 &lt;&lt; 8 = 256).
    /// </summary>
    public const int GroundLayer = 8, WallLayer = 9, WayPointLayer = 10;

    public static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // SetParent with worldPositionStays false leaves the new object's local position, rotation
        // and scale at their defaults under the parent. A null parent leaves the object at the
        // scene root.
        if (parent != null)
            go.transform.SetParent(parent, false);
        if (!active)
            go.SetActive(false);
        return go;
    }

    public static GameObject Make(string name, Transform parent, Vector3 localPosition)
    {
        var go = Make(name, parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Button Button(string name, Transform parent, string text = null, bool active = true)
    {
        var go = Make(name, parent, active);
        var image = go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        button.targetGraphic = image;
        // The caption is a child Text named after the button plus "Label". Only passing null skips
        // it; an empty string still makes the label.
        if (text != null)
            Label(name + "Label", go.transform, text);
        return button;
    }

    /// <summary>A button the scene wires to a method, as the editor's OnClick list does.</summary>
    public static Button Button(string name, Transform parent, string text, UnityEngine.Events.UnityAction onClick)
    {
        var button = Button(name, parent, text);
        button.onClick.AddPersistentListener(onClick);
        return button;
    }

    public static Slider Slider(string name, Transform parent, float max)
    {
        var slider = Make(name, parent).AddComponent<Slider>();
        slider.maxValue = max;
        return slider;
    }

    public static ParticleSystem Particles(string name, Transform parent, bool playing = false)
    {
        var particles = Make(name, parent).AddComponent<ParticleSystem>();
        if (playing)
            particles.Play();
        return particles;
    }

    // Blank placeholder art: named, empty assets.
    public static Material Material(string name)
    {
        return new Material { name = name };
    }

    public static Texture2D Texture(string name)
    {
        return new Texture2D(4, 4) { name = name };
    }

    public static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }

    public static Mesh Mesh(string name)
    {
        return new Mesh { name = name };
    }

    public static T[] Many<T>(int count, Func<int, T> make)
    {
        var items = new T[count];
        // Calls make once per index from 0 to count - 1, in order, so make can use the index to
        // name or pick items. A count of zero gives an empty array.
        for (int i = 0; i < count; i++)
            items[i] = make(i);
        return items;
    }

    /// <summary>
    /// The game's music: a deep bass, a kick and a lead that swell twice a second, so the
    /// visualisers' low bands have something to follow.
    /// </summary>
    public static AudioClip Tone(string name)
    {
        const int rate = 22050;
        // Four seconds at 22050 samples per second gives 88200 mono samples. Every frequency below
        // completes a whole number of cycles in four seconds (5 Hz gives 20, 86 Hz gives 344), so
        // the looped clip joins without a jump.
        var samples = new float[rate * 4];
        for (int i = 0; i < samples.Length; i++)
        {
            float t = (float)i / rate;
            // Swell runs between 0 and 1 at 2 Hz: at t = 0 it is 0.5, and at t = 0.125 it reaches
            // 1. The amplitudes 0.3 + 0.3 + 0.2 keep every sample within -1 and 1.
            float swell = 0.5f + 0.5f * Mathf.Sin(2 * Mathf.PI * 2 * t);
            samples[i] = 0.3f * Mathf.Sin(2 * Mathf.PI * 5 * t) + swell * (0.3f * Mathf.Sin(2 * Mathf.PI * 32 * t) + 0.2f * Mathf.Sin(2 * Mathf.PI * 86 * t));
        }
        var clip = AudioClip.Create(name, samples.Length, 1, rate, false);
        clip.SetData(samples, 0);
        return clip;
    }

    public static AudioSource Music(GameObject go, AudioClip clip)
    {
        var source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = true;
        source.Play();
        return source;
    }

    public static AudioSource Sound(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<AudioSource>();
    }
}
