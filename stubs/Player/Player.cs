// The player, which stands in for the Unity editor's play mode: registers the two scenes, loads
// MainMenu, runs the frames and turns typed commands into mouse, key and UI input (shared/standin.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Player
{
    /// <summary>World units that one character of the picture covers.</summary>
    public const float ColumnWidth = 0.5f, RowHeight = 0.125f;

    GameObject hovered;

    public Player()
    {
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Engine.RunFrame();
    }

    /// <summary>Runs one command line; see the README for the commands.</summary>
    public void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        string rest = string.Join(" ", words.Skip(1));
        bool ok = true;
        switch (words[0])
        {
            case "wait" when words.Length == 2 && Number(words[1], out float seconds):
                Frames(Math.Max(1, (int)Math.Round(seconds * 60f)));
                break;
            case "click" when words.Length == 3 && Number(words[1], out float x) && Number(words[2], out float y):
                ok = Aim(x, y);
                Engine.mouseButtonDown = ok;
                Frames(1);
                break;
            case "move" when words.Length == 3 && Number(words[1], out float x) && Number(words[2], out float y):
                ok = Aim(x, y);
                Frames(1);
                break;
            case "key" when words.Length is 2 or 3 && Enum.TryParse(words[1], true, out KeyCode key) && Count(words, out int held):
                Engine.PressKey(key, held);
                Frames(held);
                break;
            case "scroll" when words.Length == 2 && Number(words[1], out float amount):
                Engine.scroll = amount;
                Frames(1);
                break;
            case "press" when Target(rest, out string name, out int n):
                Button button = Object.FindObjectsOfType<Button>().Where(b => b.name == name && b.interactable && b.enabled).ElementAtOrDefault(n - 1);
                if (button == null)
                    Console.WriteLine($"No active button named {name} (number {n}).");
                else
                    Safely(button.onClick.Invoke);
                Frames(1);
                break;
            case "hover" when Target(rest, out string name, out int n):
                Hover(Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).ElementAtOrDefault(n - 1), name);
                Frames(1);
                break;
            case "show" when words.Length == 1:
                Frames(1);
                Show();
                break;
            default:
                Console.WriteLine($"Unknown or malformed command: {line.Trim()}");
                break;
        }
        if (!ok)
            Console.WriteLine("There is no main camera in this scene to aim with.");
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.Quitting; i++)
            Engine.RunFrame();
    }

    static bool Number(string word, out float value) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    static bool Count(string[] words, out int count)
    {
        count = 1;
        return words.Length == 2 || int.TryParse(words[2], out count) && count > 0;
    }

    /// <summary>NAME, or NAME N for the N-th of that name.</summary>
    static bool Target(string rest, out string name, out int n)
    {
        n = 1;
        name = rest;
        int space = rest.LastIndexOf(' ');
        if (space > 0 && int.TryParse(rest.Substring(space + 1), out int number) && number > 0)
        {
            n = number;
            name = rest.Substring(0, space);
        }
        return name.Length > 0;
    }

    /// <summary>Puts the mouse over world point (x, y) through the main camera.</summary>
    static bool Aim(float x, float y)
    {
        Camera camera = Camera.main;
        if (camera == null)
            return false;
        Engine.mousePosition = camera.WorldToScreenPoint(new Vector3(x, y, 0f));
        return true;
    }

    void Hover(GameObject target, string name)
    {
        if (target == null)
        {
            Console.WriteLine($"No active object named {name}.");
            return;
        }
        var pointer = new PointerEventData(EventSystem.current);
        if (hovered != null && hovered.activeInHierarchy)
            foreach (IPointerExitHandler handler in hovered.GetComponents<IPointerExitHandler>())
                Safely(() => handler.OnPointerExit(pointer));
        hovered = target;
        foreach (IPointerEnterHandler handler in target.GetComponents<IPointerEnterHandler>())
            Safely(() => handler.OnPointerEnter(pointer));
    }

    static void Safely(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>Prints the texts and buttons on screen, then a picture of the sprites that the camera sees.</summary>
    static void Show()
    {
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name}");
        foreach (Component text in Object.FindObjectsOfType<Component>().Where(c => c is Text || c is TextMeshProUGUI))
            Console.WriteLine($"text {text.name}: {(text is Text t ? t.text : ((TextMeshProUGUI)text).text)}");
        foreach (Button button in Object.FindObjectsOfType<Button>())
            Console.WriteLine($"button {button.name}" + (button.interactable ? "" : " (not interactable)"));

        Camera camera = Camera.main;
        if (camera == null)
            return;
        Vector3 eye = camera.transform.position;
        float halfHeight = camera.orthographicSize, halfWidth = halfHeight * Screen.width / Screen.height;
        var cells = new Dictionary<(int column, int row), SpriteRenderer>();
        foreach (SpriteRenderer sprite in Object.FindObjectsOfType<SpriteRenderer>())
        {
            Vector3 p = sprite.transform.position;
            if (sprite.sprite == null || Math.Abs(p.x - eye.x) > halfWidth || Math.Abs(p.y - eye.y) > halfHeight)
                continue;
            var cell = ((int)Math.Round(p.x / ColumnWidth), (int)Math.Round(p.y / RowHeight));
            if (!cells.TryGetValue(cell, out SpriteRenderer below) || sprite.sortingOrder >= below.sortingOrder)
                cells[cell] = sprite;
        }
        if (cells.Count == 0)
            return;
        int left = cells.Keys.Min(c => c.column), right = cells.Keys.Max(c => c.column);
        int bottom = cells.Keys.Min(c => c.row), top = cells.Keys.Max(c => c.row);
        Console.WriteLine(FormattableString.Invariant($"picture from ({left * ColumnWidth}, {top * RowHeight}) at the top left to ({right * ColumnWidth}, {bottom * RowHeight}) at the bottom right, a character {ColumnWidth} wide and {RowHeight} high:"));
        for (int row = top; row >= bottom; row--)
        {
            var picture = new StringBuilder();
            for (int column = left; column <= right; column++)
                picture.Append(cells.TryGetValue((column, row), out SpriteRenderer sprite) ? sprite.sprite.name[0] : '.');
            Console.WriteLine(picture);
        }
        foreach (IGrouping<char, string> letter in cells.Values.Select(s => s.sprite.name).Distinct().OrderBy(n => n).GroupBy(n => n[0]))
            Console.WriteLine($"{letter.Key}: {string.Join(", ", letter)}");
    }
}
