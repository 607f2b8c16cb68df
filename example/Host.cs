// The host's commands: plays the engine's part of finding objects and sending input to them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds no state of its own: commands read and write Input and the scene, so the pointer stays
/// wherever the last command left it.
/// </summary>
public static class Host
{
    /// <summary>Runs one command line, then one frame; false once the command is quit.</summary>
    public static bool Run(string line, TextWriter output)
    {
        // Words are split on runs of spaces, so extra spaces change nothing. A blank or all-space
        // line does nothing and runs no frame.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        // Every case except quit, scroll and drag ends in the one shared frame at the bottom, so a
        // command's effect is seen by scripts on the next frame.
        switch (words[0])
        {
            case "quit":
                return false;
            case "show":
                foreach (GameObject root in Roots())
                {
                    Show(root, 0, output);
                }
                break;
            case "frames":
                // The loop stops one short because the shared frame below adds the last one.
                // "frames 3" runs two frames here plus one after, three in all, and "frames 0" or
                // "frames 1" still runs one.
                for (int i = 1; i < int.Parse(words[1]); i++)
                {
                    PlayerLoop.Frame();
                }
                break;
            case "scroll":
                // The scroll amount holds for exactly one frame and is then zeroed, so it is read
                // only once; no further frame follows.
                Input.mouseScrollDelta = new Vector2(0, Number(words[1]));
                PlayerLoop.Frame();
                Input.mouseScrollDelta = new Vector2();
                return true;
            case "drag":
                // Button 0 is held across two frames with the pointer moved by X Y between them.
                // It is released with no further frame, so the release is first seen on the next
                // command's frame.
                Input.mouseButtons.Add(0);
                PlayerLoop.Frame();
                Input.mousePosition = Input.mousePosition + new Vector3(Number(words[1]), Number(words[2]));
                PlayerLoop.Frame();
                Input.mouseButtons.Remove(0);
                return true;
            default:
                Act(words, output);
                break;
        }
        PlayerLoop.Frame();
        return true;
    }

    /// <summary>
    /// The label is looked up before the command word is checked, so a command whose label matches
    /// nothing prints not found rather than unknown command.
    /// </summary>
    static void Act(string[] words, TextWriter output)
    {
        // A label may hold spaces, except for type; point and hover end with X Y.
        int labelWords = words[0] == "type" ? 1 : words[0] == "point" || words[0] == "hover" ? words.Length - 3 : words.Length - 1;
        // Example: "point Start Button 100 200" has five words, so the label is "Start Button" and
        // X Y are 100 and 200. "type Name hello world" takes only Name as the label. Math.Max
        // turns the negative count from "point 10 20" into an empty label.
        string label = string.Join(" ", words, 1, Math.Max(labelWords, 0));
        GameObject target = Find(label);
        if (target == null)
        {
            output.WriteLine("not found: " + label);
            return;
        }
        PointerEventData eventData = new PointerEventData();
        eventData.position = Input.mousePosition;
        switch (words[0])
        {
            case "click":
                // A Button is invoked directly through onClick. Only an object without one gets
                // pointer click handlers, taken from the object or its nearest parent that has
                // any.
                Button button = target.GetComponent<Button>();
                if (button != null)
                {
                    button.onClick.Invoke();
                }
                else
                {
                    foreach (IPointerClickHandler handler in Handlers<IPointerClickHandler>(target)) handler.OnPointerClick(eventData);
                }
                break;
            case "point":
            case "hover":
                // The pointer stays at X Y after the command, so a later drag starts from here.
                Input.mousePosition = new Vector3(Number(words[words.Length - 2]), Number(words[words.Length - 1]));
                eventData.position = Input.mousePosition;
                // Point is hover plus a click: both send enter first, then point also clicks,
                // using the same event data.
                foreach (IPointerEnterHandler handler in Handlers<IPointerEnterHandler>(target)) handler.OnPointerEnter(eventData);
                if (words[0] == "point")
                {
                    foreach (IPointerClickHandler handler in Handlers<IPointerClickHandler>(target)) handler.OnPointerClick(eventData);
                }
                break;
            case "leave":
                foreach (IPointerExitHandler handler in Handlers<IPointerExitHandler>(target)) handler.OnPointerExit(eventData);
                break;
            case "type":
                // The text is every word after the one-word label, joined by single spaces.
                target.GetComponent<InputField>().text = string.Join(" ", words, 2, words.Length - 2);
                break;
            case "toggle":
                Toggle toggle = target.GetComponent<Toggle>();
                toggle.isOn = !toggle.isOn;
                break;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    static float Number(string word)
    {
        // The invariant culture makes "1.5" read as one and a half whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>The handlers on the object, else on its nearest parent that has some.</summary>
    static List<T> Handlers<T>(GameObject target) where T : class
    {
        // The walk stops at the first object on the way up that has any handler of type T, so
        // handlers further up are not called. With no handler anywhere, the list is empty and the
        // command does nothing.
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            List<T> handlers = t.gameObject.GetComponents<T>();
            if (handlers.Count > 0)
            {
                return handlers;
            }
        }
        return new List<T>();
    }

    static List<GameObject> Roots()
    {
        List<GameObject> roots = new List<GameObject>();
        foreach (GameObject go in GameObject.scene)
        {
            // This includes the inactive prefab holder; the searches and listing skip it because
            // it is inactive.
            if (go.transform.parent == null) roots.Add(go);
        }
        return roots;
    }

    /// <summary>
    /// The first active object named label, else the first whose Text, own or a child's, reads label.
    /// "panel/label" looks for label inside the object found for panel.
    /// </summary>
    public static GameObject Find(string label)
    {
        // Example: "Menu/Start" finds Menu anywhere in the scene, then looks for Start among
        // Menu's children and everything below them. Any part with no match makes the whole result
        // null.
        List<GameObject> scope = Roots();
        GameObject found = null;
        foreach (string part in label.Split('/'))
        {
            found = Find(scope, part);
            if (found == null) return null;
            scope = new List<GameObject>();
            foreach (Transform child in found.transform) scope.Add(child.gameObject);
        }
        return found;
    }

    static GameObject Find(List<GameObject> scope, string label)
    {
        // All of scope is searched by name before any object is searched by text, so a name match
        // deep in a later root beats a text match near the top.
        foreach (bool byName in new[] { true, false })
        {
            foreach (GameObject root in scope)
            {
                GameObject found = Find(root, label, byName);
                if (found != null) return found;
            }
        }
        return null;
    }

    static GameObject Find(GameObject go, string label, bool byName)
    {
        // An inactive object ends the search down its branch, so nothing under it is found.
        if (!go.activeInHierarchy) return null;
        // An object is tested before its children, so a button whose child Text reads the label is
        // found as the button itself rather than as the Text.
        if (byName ? go.name == label : ReadsLabel(go, label)) return go;
        foreach (Transform child in go.transform)
        {
            GameObject found = Find(child.gameObject, label, byName);
            if (found != null) return found;
        }
        return null;
    }

    static bool ReadsLabel(GameObject go, string label)
    {
        Text text = go.GetComponent<Text>();
        if (text != null && text.text == label) return true;
        foreach (Transform child in go.transform)
        {
            text = child.GetComponent<Text>();
            // A direct child's Text counts only if that child is itself active. Deeper objects are
            // reached by the recursion in Find instead.
            if (text != null && child.gameObject.activeSelf && text.text == label) return true;
        }
        return false;
    }

    static void Show(GameObject go, int depth, TextWriter output)
    {
        if (!go.activeInHierarchy) return;
        Text text = go.GetComponent<Text>();
        string indent = new string(' ', depth * 2);
        // Only objects with Text are printed, but every active object adds a level of indent. Each
        // further line of multi-line text is indented two spaces past the name, and trailing
        // newlines are dropped.
        if (text != null)
        {
            output.WriteLine(indent + go.name + ": " + text.text.TrimEnd('\n').Replace("\n", "\n" + indent + "  "));
        }
        foreach (Transform child in go.transform)
        {
            Show(child.gameObject, depth + 1, output);
        }
    }
}
