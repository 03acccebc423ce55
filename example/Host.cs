using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game's scripts: builds the scene in code, sends the engine messages,
/// delivers button presses, pointer events and passing time, and draws the screen as text.
/// </summary>
public static class Host {
    /// <summary>
    /// The cells, top row first; each pillar is named "Pillar" and its cell.
    /// </summary>
    public static readonly string[] Cells = { "TL", "T", "TR", "ML", "M", "MR", "DL", "D", "DR" };

    public static readonly Color StartColor = new Color(1f, 1f, 1f, 1f);
    public static readonly Color HoverColor = new Color(1f, 0.8f, 0f, 1f);

    private const string Commands = "commands: PlayCPU | PlayHuman | PlayAgain | ShowMenu | QuitGame | OpenWebSite"
        + " | SelectDiffilculty N | SelectPlayer X|O | click|enter|exit TL|T|TR|ML|M|MR|DL|D|DR | wait SECONDS";

    // Fifty frames a second.
    private const float FrameSeconds = 0.02f;

    private static readonly Dictionary<string, string> PointerMessages = new Dictionary<string, string> {
        ["click"] = "OnMouseUp",
        ["enter"] = "OnMouseEnter",
        ["exit"] = "OnMouseExit"
    };

    /// <summary>
    /// Builds the scene, then sends Awake and Start to every object, as Unity does on loading it.
    /// </summary>
    public static void LoadScene() {
        // Loading a scene destroys the last one's objects, so Awake must not find the old managers.
        GameObject.Scene.Clear();
        GameManager.Instance = null;
        PlayManager.Instance = null;

        GameObject managers = new GameObject("GameManager");
        GameManager gameManager = managers.AddComponent<GameManager>();
        PlayManager playManager = managers.AddComponent<PlayManager>();
        // Hidden, so the pieces that GameManager.Start copies from them start hidden too.
        playManager.Player1 = new GameObject("X");
        playManager.Player1.SetActive(false);
        playManager.Player2 = new GameObject("O");
        playManager.Player2.SetActive(false);

        for (int i = 0; i < Cells.Length; i++) {
            GameObject pillarObject = new GameObject("Pillar" + Cells[i]);
            pillarObject.transform.position = new Vector3(i % 3 * 2, 0, -(i / 3) * 2);
            pillarObject.AddComponent<Renderer>().material.color = StartColor;
            Pillar pillar = pillarObject.AddComponent<Pillar>();
            pillar.HoverColor = HoverColor;
            pillar.PiecePlacementPosition = new Vector3(0, 1, 0);
        }

        gameManager.GameOverUI = Panel("GameOverUI", false);
        Child(gameManager.GameOverUI, "textPlayerWon").AddComponent<Text>();
        Child(gameManager.GameOverUI, "pnlBackground").AddComponent<Image>();
        gameManager.GameMenuUI = Panel("GameMenuUI", true);
        gameManager.GameCPUChoiceUI = Panel("GameCPUChoiceUI", false);
        gameManager.GamePlayerSelectUI = Panel("GamePlayerSelectUI", false);

        EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();

        Send("Awake");
        Send("Start");
    }

    /// <summary>
    /// Carries out one typed command; an unknown one prints the command list and changes nothing.
    /// </summary>
    public static void Run(string line) {
        GameManager gameManager = GameManager.Instance;
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 1) {
            switch (words[0]) {
                case "PlayCPU": gameManager.PlayCPU(); return;
                case "PlayHuman": gameManager.PlayHuman(); return;
                case "PlayAgain": gameManager.PlayAgain(); return;
                case "ShowMenu": gameManager.ShowMenu(); return;
                case "QuitGame": gameManager.QuitGame(); return;
                case "OpenWebSite": gameManager.OpenWebSite(); return;
            }
        }
        if (words.Length == 2) {
            string argument = words[1];
            if (words[0] == "SelectDiffilculty" && int.TryParse(argument, out int level)) {
                gameManager.SelectDiffilculty(level);
                return;
            }
            if (words[0] == "SelectPlayer" && (argument == "X" || argument == "O")) {
                gameManager.SelectPlayer(argument == "X");
                return;
            }
            if (PointerMessages.TryGetValue(words[0], out string message) && Cells.Contains(argument)) {
                GameObject.Scene.First(o => o.name == "Pillar" + argument).SendMessage(message);
                return;
            }
            if (words[0] == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
                Wait(seconds);
                return;
            }
        }
        Console.WriteLine(Commands);
    }

    /// <summary>
    /// Lets the time pass in frames, each one Update on every active behaviour.
    /// </summary>
    private static void Wait(float seconds) {
        for (float left = seconds; left > 0; left -= FrameSeconds) {
            Time.deltaTime = Math.Min(FrameSeconds, left);
            Send("Update");
        }
    }

    /// <summary>
    /// The board, top row first, then the panels showing and, over a result, its text and colour.
    /// </summary>
    public static string Screen() {
        GameManager gameManager = GameManager.Instance;
        List<string> lines = new List<string>();
        for (int row = 0; row < 3; row++) {
            lines.Add(string.Join(" ", Enumerable.Range(0, 3).Select(column => CellText(gameManager.pillars[row, column]))));
        }

        GameObject[] panels = { gameManager.GameOverUI, gameManager.GameMenuUI, gameManager.GameCPUChoiceUI, gameManager.GamePlayerSelectUI };
        string[] showing = panels.Where(panel => panel.activeSelf).Select(panel => panel.name).ToArray();
        lines.Add("panels: " + (showing.Length == 0 ? "none" : string.Join(" ", showing)));
        if (gameManager.GameOverUI.activeSelf) {
            Transform result = gameManager.GameOverUI.transform;
            lines.Add(result.Find("textPlayerWon").GetComponent<Text>().text + " " + result.Find("pnlBackground").GetComponent<Image>().color);
        }
        return string.Join("\n", lines);
    }

    private static string CellText(Pillar pillar) {
        // What the renderer would show: a piece that stands switched on at the pillar's place.
        GameObject piece = GameObject.Scene.FirstOrDefault(o => o.activeInHierarchy && (o.name == "X(Clone)" || o.name == "O(Clone)")
            && o.transform.position.Equals(pillar.GetPiecePosition()));
        if (piece != null) {
            return piece.name.Substring(0, 1);
        }
        return pillar.GetComponent<Renderer>().material.color.Equals(pillar.HoverColor) ? "*" : ".";
    }

    private static GameObject Panel(string name, bool showing) {
        GameObject panel = new GameObject(name);
        // Its background: a showing graphic is what tells the event system the pointer is on UI.
        panel.AddComponent<Image>();
        panel.SetActive(showing);
        return panel;
    }

    private static GameObject Child(GameObject parent, string name) {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    private static void Send(string message) {
        // A copy, since Start makes the pieces while the list is being walked.
        foreach (GameObject gameObject in GameObject.Scene.ToList()) {
            gameObject.SendMessage(message);
        }
    }
}
