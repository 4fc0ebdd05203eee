using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Does the engine's part of the game's scene: makes the objects and joins them as the scripts'
/// public fields expect, calls the scripts' Awake, Start and Update, and turns typed commands into
/// the scene's button presses.
/// </summary>
public class Scene
{
    public GameManager game;
    public MenuUI menuUI;
    public InGameUI inGameUI;
    public GameObject menu;
    /// <summary>
    /// The eight tile objects, kept beside game.buttons so Show and tap reach each tile's label and
    /// zero marker; index 0 is the tile typed as 1.
    /// </summary>
    public GameObject[] tiles = new GameObject[8];

    /// <summary>
    /// Scripts that already had Start; Frame adds to it so each script gets Start once, on the
    /// first frame its object is active.
    /// </summary>
    HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    /// <summary>
    /// Set by play and never cleared, so resume works only after a round was begun in this Scene; a
    /// new Scene starts without one, whatever level was saved.
    /// </summary>
    bool isRoundStarted;

    public Scene()
    {
        // Drops every object of an earlier Scene, which would otherwise still get Awake, Start and
        // Update and be found by FindObjectOfType.
        GameObject.all.Clear();

        // The components that Managers requires come before it, as when Managers is added.
        GameObject managers = new GameObject("Managers");
        game = managers.AddComponent<GameManager>();
        managers.AddComponent<SaveManager>();
        managers.AddComponent<LevelManager>();
        managers.AddComponent<AdManager>();
        managers.AddComponent<Managers>();

        menu = new GameObject("Menu");
        menuUI = menu.AddComponent<MenuUI>();
        menuUI.levelText = Child<Text>(menu, "Level");
        menuUI.gameModeText = Child<Text>(menu, "Mode");
        menuUI.highestNumberText = Child<Text>(menu, "Highest");
        menuUI.soundImage = Child<Image>(menu, "Muted");

        game.gameplayCanvas = new GameObject("Game");
        game.gameplayCanvas.SetActive(false);
        inGameUI = game.gameplayCanvas.AddComponent<InGameUI>();
        inGameUI.currentValueText = Child<Text>(game.gameplayCanvas, "Current");
        inGameUI.nextValueText = Child<Text>(game.gameplayCanvas, "Next");
        inGameUI.levelText = Child<Text>(game.gameplayCanvas, "Level");
        inGameUI.iterationText = Child<Text>(game.gameplayCanvas, "Moves");
        inGameUI.remainingText = Child<Text>(game.gameplayCanvas, "Remaining");
        inGameUI.highestNumberText = Child<Text>(game.gameplayCanvas, "Highest");
        inGameUI.lowestNumberText = Child<Text>(game.gameplayCanvas, "Lowest");
        for (int i = 0; i < tiles.Length; i++)
        {
            game.buttons[i] = Child<Button>(game.gameplayCanvas, "Tile" + (i + 1));
            tiles[i] = game.buttons[i].gameObject;
            tiles[i].AddComponent<Animator>();
            // Label is made first and Zero second: Show reads the label through
            // GetComponentInChildren<Text> and the zero marker as GetChild(1), so swapping them
            // breaks both.
            Child<Text>(tiles[i], "Label");
            Child<Image>(tiles[i], "Zero").gameObject.SetActive(false);
        }

        // Both result canvases start hidden; since Screen checks them before the gameplay canvas,
        // showing either one takes over the game screen.
        game.successCanvas = new GameObject("Success");
        game.successCanvas.SetActive(false);
        game.failCanvas = new GameObject("Fail");
        game.failCanvas.SetActive(false);

        game.sound1 = new GameObject("Tap").AddComponent<AudioSource>();
        game.sound2 = new GameObject("Shuffle").AddComponent<AudioSource>();
        game.sound3 = new GameObject("Refresh").AddComponent<AudioSource>();
        game.sound4 = new GameObject("Win").AddComponent<AudioSource>();
        game.sound5 = new GameObject("Lose").AddComponent<AudioSource>();
        game.sound6 = new GameObject("Click").AddComponent<AudioSource>();
        game.backgroundSound = new GameObject("Background").AddComponent<AudioSource>();
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // Runs only after every field above is set; Awake goes to every script, hidden ones
        // included, in execution order, and the first Frame then starts the active ones.
        foreach (MonoBehaviour script in Scripts(false))
        {
            Call(script, "Awake");
        }
        Frame();
    }

    static T Child<T>(GameObject parent, string name) where T : Component, new()
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child.AddComponent<T>();
    }

    /// <summary>
    /// Collects MonoBehaviours in object creation order and, within an object, in the order they
    /// were added, then sorts by DefaultExecutionOrder, with 0 for scripts without it; OrderBy is
    /// stable, so ties keep that order. Text, Button and other plain components are left out.
    /// </summary>
    static List<MonoBehaviour> Scripts(bool activeOnly)
    {
        return GameObject.all.Where(o => o.activeInHierarchy || !activeOnly).SelectMany(o => o.components.OfType<MonoBehaviour>())
            .OrderBy(s => s.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0).ToList();
    }

    /// <summary>
    /// Finds the named method public or private, as the engine also calls private ones; a script
    /// without it is skipped. DoNotWrapExceptions lets a script's exception surface as itself
    /// rather than inside a TargetInvocationException.
    /// </summary>
    static void Call(MonoBehaviour script, string method)
    {
        MethodInfo found = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (found != null)
        {
            found.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    /// <summary>
    /// One frame: Start for each active script that has not started yet, then Update for each.
    /// </summary>
    public void Frame()
    {
        // The list is taken anew each frame, so a script whose object the last command showed,
        // such as InGameUI after play, gets its Start now, after the handler that showed it;
        // started.Add is true only the first time.
        foreach (MonoBehaviour script in Scripts(true).Where(s => started.Add(s)))
        {
            Call(script, "Start");
        }
        foreach (MonoBehaviour script in Scripts(true))
        {
            Call(script, "Update");
        }
    }

    public void Quit()
    {
        foreach (MonoBehaviour script in Scripts(false))
        {
            Call(script, "OnApplicationQuit");
        }
    }

    public string Screen()
    {
        // A result canvas is checked before the gameplay canvas, so it wins even while the
        // gameplay canvas is still active beneath it; with none active the menu is assumed.
        if (game.successCanvas.activeSelf)
        {
            return "success";
        }
        if (game.failCanvas.activeSelf)
        {
            return "fail";
        }
        return game.gameplayCanvas.activeSelf ? "game" : "menu";
    }

    /// <summary>
    /// Presses the button that the command stands for and runs a frame; gives a hint instead, and
    /// changes nothing, where the screen shown has no such button.
    /// </summary>
    public string Run(string command)
    {
        // Extra spaces are dropped and words past the second ignored. Example: "tap 3" on the game
        // screen gives key "game tap" and argument "3"; an empty line gives a key such as "menu ",
        // which matches nothing.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string hint = Press(Screen() + " " + (words.Length > 0 ? words[0] : ""), words.Length > 1 ? words[1] : null);
        // A refused command returns its hint before changing anything, and no frame runs, so the
        // scene stays exactly as it was.
        if (hint == null)
        {
            Frame();
        }
        return hint;
    }

    string Press(string button, string argument)
    {
        switch (button)
        {
            case "menu play":
                menu.SetActive(false);
                game.gameplayCanvas.SetActive(true);
                game.StartGame();
                isRoundStarted = true;
                break;
            case "menu resume":
                if (!isRoundStarted)
                {
                    return "no round to resume: play";
                }
                menu.SetActive(false);
                game.gameplayCanvas.SetActive(true);
                game.ResumeGame();
                break;
            case "menu mode":
                game.ToggleGameMode();
                menuUI.UpdateGameModeText();
                break;
            case "menu top":
                game.ToggleHighestNumber();
                menuUI.UpdateHighestText();
                break;
            case "menu sound":
                game.ToggleGameSounds();
                break;
            case "menu music":
                game.ToggleBackgroundSound();
                break;
            case "menu rate":
                game.RateApp();
                break;
            case "menu reset":
                Managers.Level.ResetLevel();
                break;
            case "game tap":
                int tile;
                // TryParse fails on a null argument, so "tap" alone gets the same hint as "tap 9".
                if (!int.TryParse(argument, out tile) || tile < 1 || tile > tiles.Length)
                {
                    return "tap takes a tile from 1 to " + tiles.Length;
                }
                if (!game.buttons[tile - 1].interactable)
                {
                    return "tile " + tile + " cannot be pressed now";
                }
                // OnButtonClick takes no tile number, so the tile is first made the selected
                // object, as a click on it would be in the engine.
                EventSystem.current.currentSelectedGameObject = tiles[tile - 1];
                game.OnButtonClick();
                break;
            case "game shuffle":
                game.ShuffleTwoNumbers();
                break;
            case "game refresh":
                game.RefreshNumbers();
                break;
            case "game menu":
                game.gameplayCanvas.SetActive(false);
                menu.SetActive(true);
                break;
            case "success next":
                game.successCanvas.SetActive(false);
                game.StartGame();
                break;
            case "fail retry":
                game.RestartTheGame();
                break;
            default:
                return "not here; commands: " + Commands();
        }
        // Only menu buttons play the click sound; game, success and fail presses do not.
        if (button.StartsWith("menu "))
        {
            game.PlayClickAudio();
        }
        return null;
    }

    string Commands()
    {
        switch (Screen())
        {
            case "menu":
                return "play, resume, mode, top, sound, music, rate, reset, quit";
            case "game":
                return "tap 1-8, shuffle, refresh, menu, quit";
            case "success":
                return "next, quit";
            default:
                return "retry, quit";
        }
    }

    /// <summary>
    /// What the screen shown holds.
    /// </summary>
    public string Show()
    {
        switch (Screen())
        {
            case "menu":
                return "MENU  level " + menuUI.levelText.text + "  " + menuUI.gameModeText.text + "  top " + menuUI.highestNumberText.text + "  sound " + (menuUI.soundImage.gameObject.activeSelf ? "muted" : "on");
            case "game":
                string shown = "level " + inGameUI.levelText.text + "  moves " + inGameUI.iterationText.text + "  left " + inGameUI.remainingText.text
                    + "\ncurrent " + inGameUI.currentValueText.text + "  next " + inGameUI.nextValueText.text
                    + "  highest " + inGameUI.highestNumberText.text + "  lowest " + inGameUI.lowestNumberText.text + "\n";
                for (int i = 0; i < tiles.Length; i++)
                {
                    // Each tile reads as [number: label], plus "zero" when its Zero marker (child
                    // 1) is active and "blocked" when its button is not interactable.
                    shown += "[" + (i + 1) + ": " + tiles[i].GetComponentInChildren<Text>().text
                        + (tiles[i].transform.GetChild(1).gameObject.activeSelf ? " zero" : "")
                        + (game.buttons[i].interactable ? "" : " blocked") + "] ";
                }
                return shown;
            case "success":
                // The level read here was already moved on by the win, hence "is next"; after the
                // last level it stays the same.
                return "WELL DONE: level " + Managers.Level.level + " is next";
            default:
                return "OUT OF MOVES";
        }
    }
}
