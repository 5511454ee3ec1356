// The start's scene: builds what the scene files would hold, from the game's real classes, the way
// the inspector wires them, then activates it. The tests start from it too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class SceneBuilder
{
    /// <summary>The scene's root; kept inactive while it is built.</summary>
    public static GameObject root;
    /// <summary>One GameObject a PanelID.</summary>
    public static GameObject[] panels;

    public static GameObject Build(string _scene)
    {
        FrameLoop.ResetWorld();
        root = new GameObject(_scene);
        root.SetActive(false);
        switch (_scene)
        {
            case "AdTest":
                Add<AdTest>("AdTest");
                break;
            case "APPubTest":
                Add<APPubTest>("APPubTest");
                break;
            default:
                BuildGame();
                break;
        }
        root.SetActive(true);
        return root;
    }

    static void BuildGame()
    {
        // TODO: filled once the game's classes land.
    }

    /// <summary>A new child of the root (or of _parent) carrying T.</summary>
    static T Add<T>(string _name, GameObject _parent = null) where T : Component
    {
        GameObject child = new GameObject(_name);
        child.transform.SetParent((_parent ?? root).transform, false);
        return child.AddComponent<T>();
    }

    static void Set(object _target, string _field, object _value)
    {
        _target.GetType().GetField(_field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_target, _value);
    }

    public static Type FindType(string _name)
    {
        return new[] { typeof(GameManager).Assembly, typeof(GameObject).Assembly }
            .SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => t.Name == _name || t.FullName == _name) ?? throw new TypeLoadException(_name);
    }

    /// <summary>The scene's component of that type: an active one first.</summary>
    public static Component FindComponent(string _typeName)
    {
        Type type = FindType(_typeName);
        Component[] all = root.GetComponentsInChildren(type, true);
        return all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault()
            ?? throw new InvalidOperationException("no " + _typeName + " in the scene");
    }

    /// <summary>The stand-in for the display: each active panel and the active texts under it.</summary>
    public static string Screen()
    {
        StringBuilder text = new StringBuilder();
        IEnumerable<GameObject> shown = panels != null ? panels.Where(p => p != null) : new[] { root };
        foreach (GameObject panel in shown.Where(p => p.activeInHierarchy))
        {
            text.AppendLine("[" + panel.name + "]");
            foreach (Text label in panel.GetComponentsInChildren<Text>(false))
            {
                if (!string.IsNullOrEmpty(label.text))
                {
                    text.AppendLine("  " + label.gameObject.name + ": " + label.text.Replace("\n", " | "));
                }
            }
            foreach (InputField input in panel.GetComponentsInChildren<InputField>(false))
            {
                text.AppendLine("  " + input.gameObject.name + " (input): " + input.text);
            }
        }
        return text.ToString();
    }
}
