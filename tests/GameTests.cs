/*
 * Tests that drive the game through Program's commands and screen text, and that also check Board,
 * GenMove and Common directly. The constructor sends Console output into a StringWriter, so lines
 * printed by sounds, ads and debug can be asserted. It also points PlayerPrefs at a temporary file
 * and deletes it, so each test starts with no saved options. Start loads the scene and returns the
 * screen as lines. Run requires a command to be accepted and returns the new screen. Position
 * overwrites a board's pieces from rows of text.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private readonly StringWriter output = new StringWriter();

    // Each test starts a new game through the example's scene, with options of its own, so a
    // player's saved options are left alone.
    public GameTests()
    {
        Console.SetOut(output);
        // FileName is static, so every later preference read and write uses this file; with it
        // deleted, the getters return their defaults.
        PlayerPrefs.FileName = Path.Combine(Path.GetTempPath(), "reversi-tests-PlayerPrefs.txt");
        File.Delete(PlayerPrefs.FileName);
    }

    private string[] Start()
    {
        Program.Start();
        // Line [0] is the message and [1] the sides; board row r is at [r + 2] and the marker text
        // at [10], which is empty while the marker is hidden.
        return Program.Screen().Split('\n');
    }

    [Fact]
    public void NewGameOpens()
    {
        string[] screen = Start();
        // The double space before WHITE gives an empty entry, so black's sprite name is at [1] and
        // white's at [5].
        string[] sides = screen[1].Split(' ');
        string black = sides[1], white = sides[5];

        Assert.Equal("PLAYER 1 TURN", screen[0]);
        Assert.NotEqual(black, white);
        Assert.Equal(new[] { "BLACK", black, "2", "", "WHITE", white, "2" }, sides);
        // Screen prints the first letter of the shown sprite, so '+' marks a legal square.
        Assert.Equal("...+....", screen[4]);
        Assert.Equal("..+" + white + black + "...", screen[5]);
        Assert.Equal("..." + black + white + "+..", screen[6]);
        Assert.Equal("....+...", screen[7]);
        Assert.Contains("AD banner requested", output.ToString());
        Assert.Contains("AD interstitial requested", output.ToString());
    }

    private string[] Run(string line)
    {
        // Fails the test for an unknown or refused line instead of comparing against an unchanged
        // screen.
        Assert.True(Program.Command(line));
        return Program.Screen().Split('\n');
    }

    // Sets a position, X black and O white, with black to move.
    private static Board Position(Board board, params string[] rows)
    {
        board.Init();
        board.Blacks.Clear();
        board.Whites.Clear();

        for (int r = 0; r < Board.SIZE; r++)
        {
            for (int c = 0; c < Board.SIZE; c++)
            {
                // Rows past those given are empty; each given row needs at least Board.SIZE
                // characters.
                char square = (r < rows.Length) ? rows[r][c] : '.';
                board.Pieces[r, c] = Board.EMPTY;

                if (square == 'X')
                {
                    board.Pieces[r, c] = Board.BLACK;
                    board.Blacks.Add(new Point(r, c));
                }
                else if (square == 'O')
                {
                    board.Pieces[r, c] = Board.WHITE;
                    board.Whites.Add(new Point(r, c));
                }
            }
        }

        // Only Pieces, Blacks and Whites were set, so the legal squares must be found again from
        // them.
        board.FindLegal();
        return board;
    }

    [Fact]
    public void TapPlaysALegalMoveAndRefusesAnIllegalOne()
    {
        string[] start = Start();
        string black = start[1].Split(' ')[1];

        string[] screen = Run("tap 2 3");
        Assert.Equal("PLAYER 2 TURN", screen[0]);
        Assert.StartsWith("BLACK " + black + " 4  WHITE", screen[1]);
        Assert.EndsWith(" 1", screen[1]);
        Assert.Equal("..+" + black + "+...", screen[4]);
        Assert.Equal("..." + black + black + "...", screen[5]);
        // Screen reports the square whose position matches the Marker, here the square just
        // played.
        Assert.Equal("MARKER 2 3", screen[10]);
        Assert.Contains("SOUND black", output.ToString());

        // The line parses, so Command returns true, but the board is unchanged and only the
        // illegal sound plays.
        Assert.Equal(screen, Run("tap 0 0"));
        Assert.Contains("SOUND illegal", output.ToString());
        // Row 8 fails the range check, so Command returns false and runs no frames.
        Assert.False(Program.Command("tap 8 0"));
        Assert.False(Program.Command("tap 1"));
    }

    [Fact]
    public void ComputerPlaysTheSavedSide()
    {
        PlayerPrefs.SetInt("WHITE", 1);
        Start();

        string[] screen = Run("tap 2 3");
        Assert.Equal("PLAYER 1 TURN", screen[0]);
        // Black's move gives 4 to 1, and the computer's reply flips one back, giving 3 to 3.
        Assert.Matches("^BLACK . 3  WHITE . 3$", screen[1]);
        Assert.Contains("SOUND white", output.ToString());
        Assert.All(BoardView.INSTANCE.Thinking.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));

        PlayerPrefs.SetInt("WHITE", 0);
        PlayerPrefs.SetInt("BLACK", 1);
        screen = Start();
        Assert.Equal("PLAYER 2 TURN", screen[0]);
        Assert.Matches("^BLACK . 4  WHITE . 1$", screen[1]);

        // With both sides saved as the computer, it plays the whole game.
        PlayerPrefs.SetInt("WHITE", 1);
        // RunFrames keeps going while anything is pending, so with two computer sides the whole
        // game ends inside Start.
        Assert.Matches("^(PLAYER . WIN|GAME DRAW)!$", Start()[0]);
    }

    [Fact]
    public void PassThenGameOver()
    {
        Start();
        // Tapping (0,2) flanks (0,1) between black pieces. White's only piece, (7,6), then has no
        // move, so the game passes. Black's (7,5) flips it and leaves no white pieces.
        Position(Engine.Current.Board, "XO......", "........", "........", "........", "........", "........", "........", "......OX");
        // Position changes only the Board data; DrawBoard makes the squares show it.
        BoardView.INSTANCE.DrawBoard();

        // White has no move after this, black still has one.
        Assert.Equal("PASSED", Run("tap 0 2")[0]);
        Assert.Contains("SOUND pass", output.ToString());

        string[] screen = Run("tap 7 5");
        Assert.Equal("PLAYER 1 WIN!", screen[0]);
        Assert.Contains("SOUND gameover", output.ToString());
        Assert.Contains("AD interstitial shown", output.ToString());
        Assert.Equal(screen, Run("undo"));
    }

    [Fact]
    public void UndoReturnsBeforeTheLastHumanMove()
    {
        PlayerPrefs.SetInt("WHITE", 1);
        string[] start = Start();

        Assert.Equal(start, Run("undo"));
        Run("tap 2 3");
        // One undo takes back both the human's move and the computer's reply.
        Assert.Equal(start, Run("undo"));
    }

    [Fact]
    public void SearchGivesNoCorner()
    {
        Board board = Position(new Board(), "OOOO....", "XOXX...O", "..OOX.O.", "..OOOX..", "..XXO.X.", "...XXO..", "..XOOOO.", ".X.O.X..");

        Point move = new GenMove(1).Next(board);
        Assert.True(board.Play(move.Row, move.Column, Board.BLACK));
        // Legals must list white's replies, so the turn is set and the legal squares are found
        // again. Point compares by value, so DoesNotContain matches the corners.
        board.CurrentTurn = Board.WHITE;
        board.FindLegal();

        Assert.DoesNotContain(new Point(7, 0), board.Legals);
        Assert.DoesNotContain(new Point(0, 7), board.Legals);
        Assert.DoesNotContain(new Point(7, 7), board.Legals);
    }

    [Fact]
    public void PlayFlipsEveryDirectionAndRefusesWrongMoves()
    {
        // Eight white pieces ring (2,2), with a black piece two steps away in each direction.
        // Playing there flips all eight: 8 blacks + 1 + 8 = 17.
        Board board = Position(new Board(), "X.X.X...", ".OOO....", "XO.OX...", ".OOO....", "X.X.X...");

        Assert.False(board.Play(0, 0, Board.BLACK));
        Assert.False(board.Play(2, 2, Board.WHITE));
        Assert.False(board.Play(7, 7, Board.BLACK));
        Assert.Equal(8, board.Whites.Count);

        Assert.True(board.Play(2, 2, Board.BLACK));
        Assert.Equal(8, board.Reverses.Count);
        Assert.Empty(board.Whites);
        Assert.Equal(17, board.Blacks.Count);
    }

    [Fact]
    public void ResetSavesTheOptionsAndStartsANewGame()
    {
        Start();
        BoardView old = BoardView.INSTANCE;

        Assert.Equal("OPPONENT 0  DIFFICULT 0  MUSIC 1", Run("menu")[0]);
        Run("opponent 2");
        Run("difficult 0.5");
        Assert.Equal("PLAYER 1 TURN", Run("reset")[0]);

        // Objects destroyed by the reload compare equal to null, which shows that reset rebuilt
        // the scene.
        Assert.True(old == null);
        Assert.NotSame(old, BoardView.INSTANCE);
        Assert.Equal(new[] { 2, 0, 1 }, new[] { PlayerPrefs.GetInt("BOT"), PlayerPrefs.GetInt("BLACK"), PlayerPrefs.GetInt("WHITE") });
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("DIFFICULT"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("MUSIC"));
        Assert.Matches("^BLACK . 3  WHITE . 3$", Run("tap 2 3")[1]);
    }

    [Fact]
    public void ExitShowsTheSameBoardAndSavesNothing()
    {
        Start();
        string[] board = Run("tap 2 3");

        // Command accepts exit only while the options are shown.
        Assert.False(Program.Command("exit"));
        Run("menu");
        Run("opponent 1");
        Run("music 0");
        // While the options are open, a tap does not change the board; the next assertion shows
        // exit returns the earlier board.
        Assert.Equal("OPPONENT 1  DIFFICULT 0  MUSIC 0", Run("tap 2 2")[0]);
        Assert.Equal(board, Run("exit"));
        // No file exists, so nothing was saved, since the constructor deleted the file.
        Assert.False(File.Exists(PlayerPrefs.FileName));
    }

    [Fact]
    public void MutedMusicStaysMuted()
    {
        Start();
        Run("menu");
        Run("music 0");
        Run("reset");

        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("OPPONENT 0  DIFFICULT 0  MUSIC 0", Run("menu")[0]);
        // A fresh scene reads the saved music value, so the mute survives.
        Start();
        Assert.Equal("OPPONENT 0  DIFFICULT 0  MUSIC 0", Run("menu")[0]);
    }

    [Fact]
    public void DebugPrintsTheBoard()
    {
        Start();

        Assert.True(Program.Command("debug"));
        // Removing carriage returns lets the match work where WriteLine ends lines with "\r\n".
        Assert.Contains("|00021000|\n|00012000|\n|00000000|", output.ToString().Replace("\r", ""));
        Assert.Contains("SUM: 189", output.ToString());
    }

    public class Node
    {
        public Node Next;
    }

    [Fact]
    public void DeepCloneKeepsCycles()
    {
        Node node = new Node();
        // The two nodes point at each other, so the clone's cycle must lead back to the clone
        // itself.
        node.Next = new Node() { Next = node };

        Node clone = Common.DeepClone(node);

        Assert.NotSame(node, clone);
        Assert.NotSame(node.Next, clone.Next);
        Assert.Same(clone, clone.Next.Next);
    }
}
