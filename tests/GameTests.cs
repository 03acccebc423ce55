using System.Linq;
using UnityEngine;
using Xunit;

// The scripts keep static Instance fields and the stand-in keeps one scene, so tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the jobs of shared/JOBS.md through the example host's scene and commands, and reads what
/// the player would see.
/// </summary>
public class GameTests {
    private const string Red = "RGBA(0.882, 0.071, 0.071, 0.584)";
    private const string Blue = "RGBA(0.071, 0.071, 0.882, 0.584)";

    public GameTests() {
        Host.LoadScene();
    }

    private static string[] Play(params string[] commands) {
        foreach (string command in commands) {
            Host.Run(command);
        }
        return Host.Screen().Split('\n');
    }

    private static int Pieces() {
        return Play().Take(3).Sum(row => row.Count(cell => cell == 'X' || cell == 'O'));
    }

    [Fact]
    public void TwoPlayersAlternateAndXWinsTheTopRow() {
        // The main menu covers the board, so this click is no move.
        Assert.Equal(". . .", Play("click TL")[0]);
        Assert.Equal(new[] { "X . .", "O . ." }, Play("PlayHuman", "click TL", "click ML", "click ML").Take(2));
        Assert.Equal(new[] { "X X X", "O . O", ". . .", "panels: GameOverUI", "Player 1 WON! " + Red },
            Play("click T", "click MR", "click TR", "click DR"));
    }

    [Fact]
    public void ResultPanelNamesTheWinnerOrATie() {
        Assert.Equal("Player 2 WON! " + Blue, Play("PlayHuman", "click T", "click TL", "click M", "click ML", "click DR", "click DL")[4]);
        Assert.Equal("Game is a Tie RGBA(0.412, 0.412, 0.412, 0.584)",
            Play("PlayAgain", "click TL", "click T", "click TR", "click M", "click ML", "click DR", "click D", "click DL", "click MR")[4]);
        // The last move fills the board and completes the diagonal.
        Assert.Equal("Player 1 WON! " + Red,
            Play("PlayAgain", "click TL", "click T", "click TR", "click ML", "click D", "click MR", "click DR", "click DL", "click M")[4]);
    }

    [Fact]
    public void CpuSetUpLeadsThroughDifficultyAndSide() {
        Assert.Equal("panels: GameCPUChoiceUI", Play("PlayCPU")[3]);
        Assert.Equal("panels: GamePlayerSelectUI", Play("SelectDiffilculty 2")[3]);
        Assert.Equal(PlayManager.DifficultyEnum.Medium, PlayManager.Instance.Difficulty);
        Assert.Equal(new[] { "X . .", ". . .", ". . .", "panels: none" }, Play("SelectPlayer X", "click TL"));
        Play("PlayCPU", "SelectDiffilculty 7", "SelectPlayer O");
        Assert.Equal(1, Pieces());
        Assert.Equal(PlayManager.DifficultyEnum.Easy, PlayManager.Instance.Difficulty);
    }

    [Fact]
    public void CpuAnswersOnceAfterHalfASecond() {
        Play("PlayCPU", "SelectDiffilculty 1", "SelectPlayer X", "click M", "wait 0.4");
        Assert.Equal(1, Pieces());
        Play("wait 0.2");
        Assert.Equal(2, Pieces());
        Play("wait 1");
        Assert.Equal(2, Pieces());
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void EasyAndMediumCompleteTheirOwnLine(int level) {
        // The CPU's earlier moves would be random, so the test makes them in its place.
        Play("PlayCPU", "SelectDiffilculty " + level, "SelectPlayer X", "click TL");
        PlayManager.Instance.SetCPUChoice(1, 0);
        Play("click DR");
        PlayManager.Instance.SetCPUChoice(1, 1);
        Assert.Equal(new[] { "X X .", "O O O", ". . X", "panels: GameOverUI", "CPU WON! " + Blue }, Play("click T", "wait 1"));
    }

    [Fact]
    public void HardBlocksAndPlaysOnToAWin() {
        Assert.Equal("X X O", Play("PlayCPU", "SelectDiffilculty 3", "SelectPlayer X", "click TL", "wait 1", "click T", "wait 1")[0]);
        Assert.Equal("CPU WON! " + Blue, Play("click D", "wait 1", "click MR", "wait 1")[4]);
    }

    [Fact]
    public void PlayAgainKeepsModeSideAndDifficulty() {
        Play("PlayCPU", "SelectDiffilculty 3", "SelectPlayer O", "click M", "wait 1");
        // Hard playing X opens on the first of the equally good cells.
        Assert.Equal(new[] { "X . .", ". . .", ". . .", "panels: none" }, Play("PlayAgain"));
        Assert.Equal("panels: GameMenuUI", Play("ShowMenu")[3]);
    }

    [Fact]
    public void HoverColoursOnlyAnEmptyCell() {
        Material middle = GameManager.Instance.pillars[1, 1].GetComponent<Renderer>().material;
        Play("PlayHuman", "enter M");
        Assert.Equal(Host.HoverColor, middle.color);
        Play("exit M");
        Assert.Equal(Host.StartColor, middle.color);
        Play("click M", "enter M");
        Assert.Equal(Host.StartColor, middle.color);
    }
}
