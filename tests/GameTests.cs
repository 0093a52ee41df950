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
        PlayerPrefs.FileName = Path.Combine(Path.GetTempPath(), "reversi-tests-PlayerPrefs.txt");
        File.Delete(PlayerPrefs.FileName);
    }

    private string[] Start()
    {
        Program.Start();
        return Program.Screen().Split('\n');
    }

    [Fact]
    public void NewGameOpens()
    {
        string[] screen = Start();
        string[] sides = screen[1].Split(' ');
        string black = sides[1], white = sides[5];

        Assert.Equal("PLAYER 1 TURN", screen[0]);
        Assert.NotEqual(black, white);
        Assert.Equal(new[] { "BLACK", black, "2", "", "WHITE", white, "2" }, sides);
        Assert.Equal("...+....", screen[4]);
        Assert.Equal("..+" + white + black + "...", screen[5]);
        Assert.Equal("..." + black + white + "+..", screen[6]);
        Assert.Equal("....+...", screen[7]);
        Assert.Contains("AD banner requested", output.ToString());
        Assert.Contains("AD interstitial requested", output.ToString());
    }

    [Fact]
    public void DebugPrintsTheBoard()
    {
        Start();

        Assert.True(Program.Command("debug"));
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
        node.Next = new Node() { Next = node };

        Node clone = Common.DeepClone(node);

        Assert.NotSame(node, clone);
        Assert.NotSame(node.Next, clone.Next);
        Assert.Same(clone, clone.Next.Next);
    }
}
