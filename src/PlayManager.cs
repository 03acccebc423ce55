/*
 * Owns the turn order and the CPU opponent. A human click and a CPU decision both go through
 * SetSelectedPillar and then PlacePiece, which marks the pillar, has GameManager show the piece
 * and check for an end, and passes the turn only if the game goes on. Update waits a short delay
 * on each CPU turn and then calls PlayCPUTurn, which picks a cell by difficulty: Easy wins when it
 * can and otherwise plays at random, Medium also blocks and sometimes searches, and Hard always
 * searches with minimax. Board reads come from GameManager.Instance.pillars, flattened row by row
 * into nine ints where needed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayManager : MonoBehaviour {
    /// <summary>
    /// Set by the first PlayManager to run Awake; later instances leave it unchanged.
    /// </summary>
    public static PlayManager Instance;

    public GameObject Player1;
    public GameObject Player2;

    public int CurrentPlayer; //1-X 2-O
    /// <summary>
    /// The pillar the next PlacePiece acts on, set just before it by Pillar.OnMouseUp or
    /// SetCPUChoice.
    /// </summary>
    private Pillar selectedPillar;

    public bool IsCPU { get; set; }

    /// <summary>
    /// The player number the CPU plays, set by SelectPlayer and only used while IsCPU is true.
    /// </summary>
    public int CPUPlayer { get; set; }

    /// <summary>
    /// The opposite of CPUPlayer: 1 gives 2, and any other value gives 1.
    /// </summary>
    public int HumanPlayer {
        get {
            return CPUPlayer == 1 ? 2 : 1;
        }
    }

    /// <summary>
    /// True only in CPU mode on the CPU's own turn; it blocks human clicks and lets Update run the
    /// CPU.
    /// </summary>
    public bool IsCPUTurn {
        get {
            return IsCPU && CurrentPlayer == CPUPlayer;
        }
    }

    public enum DifficultyEnum {
        Easy = 1,
        Medium = 2,
        Hard = 3
    }

    public DifficultyEnum Difficulty = DifficultyEnum.Easy;
    /// <summary>
    /// Countdown in seconds to the next CPU move, reset to PLAY_DELAY after each one.
    /// </summary>
    private float CPUPlayDelay = PLAY_DELAY;
    public const float PLAY_DELAY = 0.5f;

    private GameObject PlayerObject {
        get {
            if (CurrentPlayer == 1)
                return Player1;
            else
                return Player2;
        }
    }

    private void Awake() {
        if (Instance != null) {
            return;
        }

        Instance = this;
    }

    // Start is called before the first frame update
    void Start() {
        CurrentPlayer = 1;
    }

    // Update is called once per frame
    void Update() {
        // The countdown runs only on the CPU's turn while the game goes on, so each CPU move comes
        // after about PLAY_DELAY seconds of its own turn; at 60 frames per second that is about 30
        // frames.
        if (!GameManager.Instance.GameIsOver && IsCPU && IsCPUTurn) {
            CPUPlayDelay = CPUPlayDelay - Time.deltaTime;
            if (CPUPlayDelay < 0) {
                PlayCPUTurn();
                CPUPlayDelay = PLAY_DELAY;
            }
        }
    }

    public void SetCurrentPlayer(int p) {
        CurrentPlayer = p;
    }

    public void SetSelectedPillar(Pillar pillar) {
        selectedPillar = pillar;
    }

    /// <summary>
    /// SetPlayer must come before SetPieceVisible, which reads pillar.Player, and the player switch
    /// happens only when ValidateMove reports that the game goes on.
    /// </summary>
    public void PlacePiece() {
        selectedPillar.SetPlayer(CurrentPlayer);
        GameManager.Instance.SetPieceVisible(selectedPillar, CurrentPlayer);
        if (!GameManager.Instance.ValidateMove()) {
            CurrentPlayer = CurrentPlayer == 1 ? 2 : 1;
        }
    }

    /// <summary>
    /// Plays one CPU move from a snapshot of the nine cells; every branch places exactly one piece,
    /// through SetCPUChoice or CheckCPUBlockWin.
    /// </summary>
    public void PlayCPUTurn() {

        Pillar[,] pillars = GameManager.Instance.pillars;
        int p1 = pillars[0, 0].Player;
        int p2 = pillars[0, 1].Player;
        int p3 = pillars[0, 2].Player;
        int p4 = pillars[1, 0].Player;
        int p5 = pillars[1, 1].Player;
        int p6 = pillars[1, 2].Player;
        int p7 = pillars[2, 0].Player;
        int p8 = pillars[2, 1].Player;
        int p9 = pillars[2, 2].Player;

        switch (Difficulty) {
            case DifficultyEnum.Hard:
                // Key is a flat index from 0 to 8, and adding 1 gives GetCoords its cell number
                // from 1 to 9; Key 5 becomes cell 6 at [1,2].
                var minMax = MiniMax(GetPillarArray(pillars), CPUPlayer);
                SetCPUChoice(GetCoords(minMax.Key + 1));
                break;

            case DifficultyEnum.Medium:
                // A winning cell for the CPU is always taken first.
                if (CheckCPUBlockWin(CPUPlayer, false, p1, p2, p3, p4, p5, p6, p7, p8, p9)) {
                    return;
                }

                // Integer Random.Range excludes the upper bound and yields 0 to 99, so the block
                // is tried 85 times in 100.
                if (Random.Range(0, 100) < 85) {
                    if (CheckCPUBlockWin(HumanPlayer, false, p1, p2, p3, p4, p5, p6, p7, p8, p9)) {
                        return;
                    }
                }

                // Reached when there was no win and no block was made: 80 turns in 100 pick a
                // random empty cell, and the rest play the minimax move.
                if (Random.Range(0, 100) < 80) {
                    var pillarPositions = GetEmptyPillars(GetPillarArray(pillars));
                    // Integer Random.Range excludes Count, so index is always a valid position in
                    // the key list.
                    var index = Random.Range(0, pillarPositions.Count);
                    SetCPUChoice(GetCoords(pillarPositions.Keys.ToList()[index] + 1));
                }
                else {
                    var minMax2 = MiniMax(GetPillarArray(pillars), CPUPlayer);
                    SetCPUChoice(GetCoords(minMax2.Key + 1));
                }
                break;
            // Easy and any unlisted value share this path: win if possible, else play at random,
            // never blocking.
            default:
            case DifficultyEnum.Easy:
                if (CheckCPUBlockWin(CPUPlayer, false, p1, p2, p3, p4, p5, p6, p7, p8, p9)) {
                    return;
                }

                var pillarPositions02 = GetEmptyPillars(GetPillarArray(pillars));
                var index2 = Random.Range(0, pillarPositions02.Count);
                SetCPUChoice(GetCoords(pillarPositions02.Keys.ToList()[index2] + 1));
                break;
        }
    }

    /// <summary>
    /// Looks for a line with two cells owned by player and the third empty. When isEvaluate is
    /// false it also plays into that empty cell. Lines are tried in a fixed order, and the first
    /// match wins.
    /// </summary>
    private bool CheckCPUBlockWin(int player, bool isEvaluate, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9) {

        //1-2-3
        if (p1 == player && p2 == player && p3 == 0) {
            // The piece goes through PlacePiece and so carries CurrentPlayer's mark, not the
            // player argument's; when Medium passes HumanPlayer, this puts the CPU's piece into
            // the human's open cell, which blocks it.
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(3));
            }
            return true;
        }

        if (p1 == player && p2 == 0 && p3 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(2));
            }
            return true;
        }

        if (p1 == 0 && p2 == player && p3 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(1));
            }
            return true;
        }

        //4-5-6
        if (p4 == player && p5 == player && p6 == 0) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(6));
            }
            return true;
        }

        if (p4 == player && p5 == 0 && p6 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(5));
            }
            return true;
        }

        if (p4 == 0 && p5 == player && p6 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(4));
            }
            return true;
        }

        //7-8-9
        if (p7 == player && p8 == player && p9 == 0) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(9));
            }
            return true;
        }

        if (p7 == player && p8 == 0 && p9 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(8));
            }
            return true;
        }

        if (p7 == 0 && p8 == player && p9 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(7));
            }
            return true;
        }

        //1-4-7
        if (p1 == player && p4 == player && p7 == 0) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(7));
            }
            return true;
        }

        if (p1 == player && p4 == 0 && p7 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(4));
            }
            return true;
        }

        if (p1 == 0 && p4 == player && p7 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(1));
            }
            return true;
        }

        //2-5-8
        if (p2 == player && p5 == player && p8 == 0) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(8));
            }
            return true;
        }

        if (p2 == player && p5 == 0 && p8 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(5));
            }
            return true;
        }

        if (p2 == 0 && p5 == player && p8 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(2));
            }
            return true;
        }

        //3-6-9
        if (p3 == player && p6 == player && p9 == 0) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(9));
            }
            return true;
        }

        if (p3 == player && p6 == 0 && p9 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(6));
            }
            return true;
        }

        if (p3 == 0 && p6 == player && p9 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(3));
            }
            return true;
        }

        //1-5-9
        if (p1 == player && p5 == player && p9 == 0) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(9));
            }
            return true;
        }

        if (p1 == player && p5 == 0 && p9 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(5));
            }
            return true;
        }

        if (p1 == 0 && p5 == player && p9 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(1));
            }
            return true;
        }

        //7-5-3
        if (p3 == player && p5 == player && p7 == 0) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(7));
            }
            return true;
        }

        if (p3 == player && p5 == 0 && p7 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(5));
            }
            return true;
        }

        if (p3 == 0 && p5 == player && p7 == player) {
            if (!isEvaluate) {
                SetCPUChoice(GetCoords(3));
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Turns a cell number from 1 to 9 into (row, column) = ((pos-1)/3, (pos-1)%3), so pos 8 gives
    /// (2,1); any other number gives (0,0).
    /// </summary>
    private Vector2 GetCoords(int pos) {
        switch (pos) {
            case 1:
                return new Vector2(0, 0);
            case 2:
                return new Vector2(0, 1);
            case 3:
                return new Vector2(0, 2);
            case 4:
                return new Vector2(1, 0);
            case 5:
                return new Vector2(1, 1);
            case 6:
                return new Vector2(1, 2);
            case 7:
                return new Vector2(2, 0);
            case 8:
                return new Vector2(2, 1);
            case 9:
                return new Vector2(2, 2);

        }

        return new Vector2(0, 0);
    }

    /// <summary>
    /// The components hold whole numbers here, so the int casts give exact grid indices.
    /// </summary>
    public void SetCPUChoice(Vector2 v) {
        SetCPUChoice((int)v.x, (int)v.y);
    }

    /// <summary>
    /// Marks pillars[x, y] with CurrentPlayer in the same way a human click does.
    /// </summary>
    public void SetCPUChoice(int x, int y) {
        SetSelectedPillar(GameManager.Instance.pillars[x, y]);
        PlacePiece();
    }

    /// <summary>
    /// The three overloads feed one nine-value check, taking the grid, a flat row-major array or
    /// nine ints.
    /// </summary>
    private bool CheckWin(int player, Pillar[,] pillars) {
        return CheckWin(player, pillars[0, 0].Player,
            pillars[0, 1].Player,
            pillars[0, 2].Player,
            pillars[1, 0].Player,
            pillars[1, 1].Player,
            pillars[1, 2].Player,
            pillars[2, 0].Player,
            pillars[2, 1].Player,
            pillars[2, 2].Player);
    }

    private bool CheckWin(int player, int[] pillars) {
        return CheckWin(player, pillars[0],
            pillars[1],
            pillars[2],
            pillars[3],
            pillars[4],
            pillars[5],
            pillars[6],
            pillars[7],
            pillars[8]);
    }

    /// <summary>
    /// Same line order as ValidateMove, but true only for a line owned by the given player.
    /// </summary>
    private bool CheckWin(int player, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9) {
        if (p1 == p2 && p2 == p3 && p1 == player) {
            return true;
        }

        if (p4 == p5 && p5 == p6 && p4 == player) {
            return true;
        }

        if (p7 == p8 && p8 == p9 && p7 == player) {
            return true;
        }

        if (p1 == p4 && p4 == p7 && p1 == player) {
            return true;
        }

        if (p2 == p5 && p5 == p8 && p2 == player) {
            return true;
        }

        if (p3 == p6 && p6 == p9 && p3 == player) {
            return true;
        }

        if (p1 == p5 && p5 == p9 && p1 == player) {
            return true;
        }

        if (p7 == p5 && p5 == p3 && p7 == player) {
            return true;
        }

        return false;
    }

    private bool CheckTie(Pillar[,] pillars) {
        return CheckTie(pillars[0, 0].Player,
          pillars[0, 1].Player,
          pillars[0, 2].Player,
          pillars[1, 0].Player,
          pillars[1, 1].Player,
          pillars[1, 2].Player,
          pillars[2, 0].Player,
          pillars[2, 1].Player,
          pillars[2, 2].Player);
    }

    private bool CheckTie(int[] pillars) {
        return CheckTie(pillars[0],
            pillars[1],
            pillars[2],
            pillars[3],
            pillars[4],
            pillars[5],
            pillars[6],
            pillars[7],
            pillars[8]);
    }

    /// <summary>
    /// Only tests for a full board; MiniMax checks wins first, so a full board with a line is not
    /// scored as a tie.
    /// </summary>
    private bool CheckTie(int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9) {
        if (p1 != 0 && p2 != 0 && p3 != 0 &&
            p4 != 0 && p5 != 0 && p6 != 0 &&
            p7 != 0 && p8 != 0 && p9 != 0) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Keys are the flat indices of the empty cells; the values start at 0 and MiniMax overwrites
    /// them with scores.
    /// </summary>
    private Dictionary<int, int> GetEmptyPillars(int[] pillars) {
        Dictionary<int, int> freePillars = new Dictionary<int, int>();
        for (int i = 0; i <= 8; i++) {
            if (pillars[i] == 0) {
                freePillars.Add(i, 0);
            }
        }

        return freePillars;
    }

    /// <summary>
    /// Flattens row by row, so index = row*3 + column, and [1,2] lands at 5.
    /// </summary>
    private int[] GetPillarArray(Pillar[,] pillars) {
        return new[] {
            pillars[0,0].Player,
            pillars[0,1].Player,
            pillars[0,2].Player,
            pillars[1,0].Player,
            pillars[1,1].Player,
            pillars[1,2].Player,
            pillars[2,0].Player,
            pillars[2,1].Player,
            pillars[2,2].Player,
        };
    }

    /// <summary>
    /// Builds a new array with the same nine values, leaving the source unchanged.
    /// </summary>
    private int[] GetPillarArrayCopy(int[] pillars) {
        return new[] {
            pillars[0],
            pillars[1],
            pillars[2],
            pillars[3],
            pillars[4],
            pillars[5],
            pillars[6],
            pillars[7],
            pillars[8],
        };
    }

    /// <summary>
    /// Scores the board for the side to move, player: a CPU win is 10, a human win -10 and a full
    /// board 0, with no depth term, so a quick win and a slow one rank the same. Key is the best
    /// flat index and Value its score; terminal boards return Key 0, which names no move.
    /// </summary>
    private KeyValuePair<int, int> MiniMax(int[] pillars, int player) {
        if (CheckWin(HumanPlayer, pillars)) {
            return new KeyValuePair<int, int>(0, -10);
        }

        if (CheckWin(CPUPlayer, pillars)) {
            return new KeyValuePair<int, int>(0, 10);
        }

        if (CheckTie(pillars)) {
            return new KeyValuePair<int, int>(0, 0);
        }

        Dictionary<int, int> emptyPillars = GetEmptyPillars(pillars);

        //Since we change the hash table while enumerating it over and over
        List<int> emptyPillarIndexes = new List<int>();
        foreach (var i in emptyPillars.Keys) {
            emptyPillarIndexes.Add(i);
        }

        // Each empty cell is filled in place and restored right after the recursive call, so the
        // caller's array is unchanged on return; the next level moves the other side.
        foreach (int k in emptyPillarIndexes) {
            int tempPlayer = pillars[k];
            pillars[k] = player;
            if (player == CPUPlayer) {
                emptyPillars[k] = MiniMax(pillars, HumanPlayer).Value;
            }
            else {
                emptyPillars[k] = MiniMax(pillars, CPUPlayer).Value;
            }
            pillars[k] = tempPlayer;
        }

        // The CPU maximises and the human minimises. The starting values of ±10000 lie outside the
        // range -10 to 10, so the first entry always replaces them, and a board that got past the
        // tie check has an empty cell, so bestMove comes from a real entry. The strict comparison
        // keeps the first best entry met.
        var bestMove = 0;
        var value = 0;

        if (player == CPUPlayer) {
            value = -10000;
            foreach (var emptyPillar in emptyPillars) {
                if (emptyPillar.Value > value) {
                    value = emptyPillar.Value;
                    bestMove = emptyPillar.Key;
                }
            }
        } else {
            value = 10000;
            foreach (var emptyPillar in emptyPillars) {
                if (emptyPillar.Value < value) {
                    value = emptyPillar.Value;
                    bestMove = emptyPillar.Key;
                }
            }
        }

        return new KeyValuePair<int, int>(bestMove, value);
    }
}
