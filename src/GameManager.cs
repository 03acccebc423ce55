/*
 * Runs the board and the menus of a three-by-three game for two players, one of whom may be the
 * CPU. At Start it gathers the nine scene pillars by name into the pillars grid and spawns one
 * piece of each player at every cell, so later moves only switch those pieces on and off.
 * PlayManager drives the turns: after it marks a pillar it calls SetPieceVisible and then
 * ValidateMove, which decides whether the game has ended and fills the game-over panel. The menu
 * methods lead to StartGame, which clears every pillar and piece before the first turn.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Set by the first GameManager to run Awake, and Pillar and PlayManager reach the board
    /// through it; any later instance leaves it unchanged.
    /// </summary>
    public static GameManager Instance;

    /// <summary>
    /// Cached from PlayManager.Instance in Start, so ValidateMove, GameEnded and the menu methods
    /// need Start to have run first.
    /// </summary>
    private PlayManager playManager;

    /// <summary>
    /// Row-major grid whose first index is the row: row 0 holds PillarTL, PillarT and PillarTR.
    /// ValidateMove and PlayManager number the cells 1 to 9 across the rows, so cell n sits at
    /// [(n-1)/3, (n-1)%3], and cell 6 is [1,2].
    /// </summary>
    public Pillar[,] pillars;

    public Transform PillarPrefab;

    /// <summary>
    /// Two pieces per cell: each field ending in X is a clone of PlayManager.Player1 and each
    /// ending in O a clone of Player2. The letters before that match the pillar name they are
    /// placed on.
    /// </summary>
    private GameObject PieceTLX;
    private GameObject PieceTLO;
    private GameObject PieceTX;
    private GameObject PieceTO;
    private GameObject PieceTRX;
    private GameObject PieceTRO;
    private GameObject PieceMLX;
    private GameObject PieceMLO;
    private GameObject PieceMX;
    private GameObject PieceMO;
    private GameObject PieceMRX;
    private GameObject PieceMRO;
    private GameObject PieceDLX;
    private GameObject PieceDLO;
    private GameObject PieceDX;
    private GameObject PieceDO;
    private GameObject PieceDRX;
    private GameObject PieceDRO;

    public GameObject GameOverUI;
    public GameObject GameMenuUI;
    public GameObject GameCPUChoiceUI;
    public GameObject GamePlayerSelectUI;

    /// <summary>
    /// Set by GameEnded and cleared by StartGame; while it is true, Pillar ignores clicks and hover
    /// and PlayManager.Update makes no CPU moves.
    /// </summary>
    public bool GameIsOver;

    private void Awake() {
        if (Instance != null) {
            return;
        }

        Instance = this;
    }

    // Start is called before the first frame update
    void Start() {
        // PlayManager.Instance is assigned in its Awake, which Unity runs before any Start, so it
        // is ready here.
        playManager = PlayManager.Instance;
        // The grid must be filled before the pieces are spawned, because each Instantiate below
        // reads its position from a pillar in it.
        pillars = new Pillar[3, 3];
        LoadLevelInfos();

        PieceTLX = (GameObject)Instantiate(playManager.Player1, pillars[0, 0].GetPiecePosition(), playManager.Player1.transform.rotation);
        PieceTLO = (GameObject)Instantiate(playManager.Player2, pillars[0, 0].GetPiecePosition(), playManager.Player2.transform.rotation);

        PieceTX = (GameObject)Instantiate(playManager.Player1, pillars[0, 1].GetPiecePosition(), playManager.Player1.transform.rotation);
        PieceTO = (GameObject)Instantiate(playManager.Player2, pillars[0, 1].GetPiecePosition(), playManager.Player2.transform.rotation);

        PieceTRX = (GameObject)Instantiate(playManager.Player1, pillars[0, 2].GetPiecePosition(), playManager.Player1.transform.rotation);
        PieceTRO = (GameObject)Instantiate(playManager.Player2, pillars[0, 2].GetPiecePosition(), playManager.Player2.transform.rotation);

        PieceMLX = (GameObject)Instantiate(playManager.Player1, pillars[1, 0].GetPiecePosition(), playManager.Player1.transform.rotation);
        PieceMLO = (GameObject)Instantiate(playManager.Player2, pillars[1, 0].GetPiecePosition(), playManager.Player2.transform.rotation);

        PieceMX = (GameObject)Instantiate(playManager.Player1, pillars[1, 1].GetPiecePosition(), playManager.Player1.transform.rotation);
        PieceMO = (GameObject)Instantiate(playManager.Player2, pillars[1, 1].GetPiecePosition(), playManager.Player2.transform.rotation);

        PieceMRX = (GameObject)Instantiate(playManager.Player1, pillars[1, 2].GetPiecePosition(), playManager.Player1.transform.rotation);
        PieceMRO = (GameObject)Instantiate(playManager.Player2, pillars[1, 2].GetPiecePosition(), playManager.Player2.transform.rotation);

        PieceDLX = (GameObject)Instantiate(playManager.Player1, pillars[2, 0].GetPiecePosition(), playManager.Player1.transform.rotation);
        PieceDLO = (GameObject)Instantiate(playManager.Player2, pillars[2, 0].GetPiecePosition(), playManager.Player2.transform.rotation);

        PieceDX = (GameObject)Instantiate(playManager.Player1, pillars[2, 1].GetPiecePosition(), playManager.Player1.transform.rotation);
        PieceDO = (GameObject)Instantiate(playManager.Player2, pillars[2, 1].GetPiecePosition(), playManager.Player2.transform.rotation);

        PieceDRX = (GameObject)Instantiate(playManager.Player1, pillars[2, 2].GetPiecePosition(), playManager.Player1.transform.rotation);
        PieceDRO = (GameObject)Instantiate(playManager.Player2, pillars[2, 2].GetPiecePosition(), playManager.Player2.transform.rotation);
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Checks the eight lines in a fixed order (three rows, three columns, then the two diagonals)
    /// and ends the game on the first line whose three cells hold the same nonzero player. It
    /// returns true when the game has ended, which tells PlacePiece not to pass the turn. In the
    /// labels, p1 is [0,0] and p9 is [2,2].
    /// </summary>
    public bool ValidateMove() {
        int p1 = pillars[0, 0].Player;
        int p2 = pillars[0, 1].Player;
        int p3 = pillars[0, 2].Player;
        int p4 = pillars[1, 0].Player;
        int p5 = pillars[1, 1].Player;
        int p6 = pillars[1, 2].Player;
        int p7 = pillars[2, 0].Player;
        int p8 = pillars[2, 1].Player;
        int p9 = pillars[2, 2].Player;

        // Three empty cells are also equal, so the nonzero test is what keeps an empty line from
        // counting as a win.
        if (p1 == p2 && p2 == p3 && p1 != 0) {
            GameEnded("1-2-3", false);
            return true;
        }

        if (p4 == p5 && p5 == p6 && p4 != 0) {
            GameEnded("4-5-6", false);
            return true;
        }

        if (p7 == p8 && p8 == p9 && p7 != 0) {
            GameEnded("7-8-9", false);
            return true;
        }

        if (p1 == p4 && p4 == p7 && p1 != 0) {
            GameEnded("1-4-7", false);
            return true;
        }

        if (p2 == p5 && p5 == p8 && p2 != 0) {
            GameEnded("2-5-8", false);
            return true;
        }

        if (p3 == p6 && p6 == p9 && p3 != 0) {
            GameEnded("3-6-9", false);
            return true;
        }

        if (p1 == p5 && p5 == p9 && p1 != 0) {
            GameEnded("1-5-9", false);
            return true;
        }

        if (p7 == p5 && p5 == p3 && p7 != 0) {
            GameEnded("7-5-3", false);
            return true;
        }

        // The tie check comes last, so a full board that also holds a line is reported as a win.
        if (p1 != 0 && p2 != 0 && p3!= 0 &&
            p4 != 0 && p5 != 0 && p6 != 0 &&
            p7 != 0 && p8 != 0 && p9 != 0) {
            GameEnded("Tie", true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Marks the game over and fills the game-over panel. The winner is read from
    /// playManager.CurrentPlayer, which still names the player who just moved because PlacePiece
    /// switches players only when ValidateMove returns false. The won label goes only to the debug
    /// log.
    /// </summary>
    void GameEnded(string won, bool isTie) {
        GameIsOver = true;
        Debug.Log("won:" + won);
        GameOverUI.SetActive(true);

        // Needs panel children named textPlayerWon and pnlBackground; Find returns null for a
        // missing name, and the GetComponent call on it then throws.
        Text textPlayerWon = GameOverUI.transform.Find("textPlayerWon").GetComponent<Text>();
        // For example, with CPU play on, CPUPlayer 2 and CurrentPlayer 2, IsCPUTurn is true and
        // the text reads CPU WON!, while CurrentPlayer 1 gives Player 1 WON!.
        textPlayerWon.text = isTie ? "Game is a Tie" :
            ((playManager.IsCPU && playManager.IsCPUTurn == true) ? "CPU" : "Player " + playManager.CurrentPlayer) + " WON!";

        Image pnlBackground = GameOverUI.transform.Find("pnlBackground").GetComponent<Image>();
        // Gray for a tie, red for player 1 and blue for any other player; an alpha of 149 out of
        // 255 leaves the panel partly see-through.
        pnlBackground.color = isTie ? new Color32(105, 105, 105, 149) : playManager.CurrentPlayer == 1 ? new Color32(225, 18, 18, 149) : new Color32(18, 18, 225, 149);
    }

    /// <summary>
    /// Finds every Pillar in the scene, clears its mark and highlight, and stores it in the grid by
    /// its GameObject name. A name that no pillar carries leaves that cell null; if two pillars
    /// share a name, the one met later takes the slot. Pillars with other names are cleared but not
    /// stored.
    /// </summary>
    void LoadLevelInfos() {
        Pillar[] pillarsArray = FindObjectsOfType<Pillar>();

        foreach (var pillar in pillarsArray) {
            pillar.ClearPiece();

            if (pillar.name == "PillarTL") {
                pillars[0, 0] = pillar;
            }

            if (pillar.name == "PillarT") {
                pillars[0, 1] = pillar;
            }

            if (pillar.name == "PillarTR") {
                pillars[0, 2] = pillar;
            }

            if (pillar.name == "PillarML") {
                pillars[1, 0] = pillar;
            }

            if (pillar.name == "PillarM") {
                pillars[1, 1] = pillar;
            }

            if (pillar.name == "PillarMR") {
                pillars[1, 2] = pillar;
            }

            if (pillar.name == "PillarDL") {
                pillars[2, 0] = pillar;
            }

            if (pillar.name == "PillarD") {
                pillars[2, 1] = pillar;
            }

            if (pillar.name == "PillarDR") {
                pillars[2, 2] = pillar;
            }
        }
    }

    /// <summary>
    /// The X or O piece is chosen from pillar.Player (1 picks X, any other value O), not from the
    /// player argument, so SetPlayer must run first, as it does in PlacePiece.
    /// </summary>
    public void SetPieceVisible(Pillar pillar, int player) {

        if (pillar.name == "PillarTL") {
            if (pillar.Player == 1) {
                PieceTLX.SetActive(true);
            }
            else {
                PieceTLO.SetActive(true);
            }
        }

        if (pillar.name == "PillarT") {
            if (pillar.Player == 1) {
                PieceTX.SetActive(true);
            }
            else {
                PieceTO.SetActive(true);
            }
        }

        if (pillar.name == "PillarTR") {
            if (pillar.Player == 1) {
                PieceTRX.SetActive(true);
            }
            else {
                PieceTRO.SetActive(true);
            }
        }

        if (pillar.name == "PillarML") {
            if (pillar.Player == 1) {
                PieceMLX.SetActive(true);
            }
            else {
                PieceMLO.SetActive(true);
            }
        }

        if (pillar.name == "PillarM") {
            if (pillar.Player == 1) {
                PieceMX.SetActive(true);
            }
            else {
                PieceMO.SetActive(true);
            }
        }

        if (pillar.name == "PillarMR") {
            if (pillar.Player == 1) {
                PieceMRX.SetActive(true);
            }
            else {
                PieceMRO.SetActive(true);
            }
        }

        if (pillar.name == "PillarDL") {
            if (pillar.Player == 1) {
                PieceDLX.SetActive(true);
            }
            else {
                PieceDLO.SetActive(true);
            }
        }

        if (pillar.name == "PillarD") {
            if (pillar.Player == 1) {
                PieceDX.SetActive(true);
            }
            else {
                PieceDO.SetActive(true);
            }
        }

        if (pillar.name == "PillarDR") {
            if (pillar.Player == 1) {
                PieceDRX.SetActive(true);
            }
            else {
                PieceDRO.SetActive(true);
            }
        }
    }

    /// <summary>
    /// StartGame calls this with false to empty the board on screen before the pillars are cleared.
    /// </summary>
    public void SetAllPieceVisible(bool visible) {
        PieceTLX.SetActive(visible);
        PieceTLO.SetActive(visible);
        PieceTX.SetActive(visible);
        PieceTO.SetActive(visible);
        PieceTRX.SetActive(visible);
        PieceTRO.SetActive(visible);
        PieceMLX.SetActive(visible);
        PieceMLO.SetActive(visible);
        PieceMX.SetActive(visible);
        PieceMO.SetActive(visible);
        PieceMRX.SetActive(visible);
        PieceMRO.SetActive(visible);
        PieceDLX.SetActive(visible);
        PieceDLO.SetActive(visible);
        PieceDX.SetActive(visible);
        PieceDO.SetActive(visible);
        PieceDRX.SetActive(visible);
        PieceDRO.SetActive(visible);
    }

    /// <summary>
    /// First step of the CPU setup: the difficulty panel leads to SelectDiffilculty, then the side
    /// panel leads to SelectPlayer, which calls StartGame(true).
    /// </summary>
    public void PlayCPU() {
        GameMenuUI.SetActive(false);
        GameOverUI.SetActive(false);
        GamePlayerSelectUI.SetActive(false);
        GameCPUChoiceUI.SetActive(true);
    }

    public void PlayHuman() {
        StartGame(false);
    }

    /// <summary>
    /// Resets for a new game by hiding every panel, clearing GameIsOver, hiding all pieces and
    /// clearing every pillar, then giving the first turn to player 1.
    /// </summary>
    public void StartGame(bool isCpu) {
        GameOverUI.SetActive(false);
        GameMenuUI.SetActive(false);
        GameCPUChoiceUI.SetActive(false);
        GamePlayerSelectUI.SetActive(false);

        GameIsOver = false;
        playManager.IsCPU = isCpu;

        SetAllPieceVisible(false);
        LoadLevelInfos();

        playManager.SetCurrentPlayer(1);

        // If the CPU plays as player 1 it moves at once, with no delay; every later CPU turn is
        // handled by PlayManager.Update.
        if (playManager.IsCPU && playManager.CPUPlayer == 1) {
            playManager.PlayCPUTurn();
        }
    }

    public void QuitGame() {
        Application.Quit();
    }

    /// <summary>
    /// Keeps the previous mode, and difficulty and CPUPlayer stay as they were.
    /// </summary>
    public void PlayAgain() {
        StartGame(playManager.IsCPU);
    }

    public void ShowMenu() {
        GameMenuUI.SetActive(true);
        GameOverUI.SetActive(false);
        GameCPUChoiceUI.SetActive(false);
        GamePlayerSelectUI.SetActive(false);
    }

    /// <summary>
    /// Maps 1, 2 and 3 to Easy, Medium and Hard, with any other value falling back to Easy, then
    /// moves on to the side panel.
    /// </summary>
    public void SelectDiffilculty(int i) {
        switch (i) {
            case 1:
                playManager.Difficulty = PlayManager.DifficultyEnum.Easy;
                break;
            case 2:
                playManager.Difficulty = PlayManager.DifficultyEnum.Medium;
                break;
            case 3:
                playManager.Difficulty = PlayManager.DifficultyEnum.Hard;
                break;
            default:
                playManager.Difficulty = PlayManager.DifficultyEnum.Easy;
                break;
        }

        GameCPUChoiceUI.SetActive(false);
        GamePlayerSelectUI.SetActive(true);
    }

    /// <summary>
    /// Choosing X gives the CPU player 2; otherwise the CPU takes player 1 and StartGame lets it
    /// move first.
    /// </summary>
    public void SelectPlayer(bool isX) {
        playManager.CPUPlayer = isX ? 2 : 1;

        GamePlayerSelectUI.SetActive(false);
        StartGame(true);
    }

    public void OpenWebSite() {
        Application.OpenURL("www.pritalix.ca");
    }
}
