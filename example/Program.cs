// The engine's part of the start: builds scene "Main" in code as the engine would load it, loads it,
// then passes each typed command to the scripts, runs frames until nothing is pending and prints
// the screen.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public const string USAGE = "usage: tap R C | undo | menu | opponent N | difficult F | music F | reset | exit | debug | quit";

    // Assets: made outside the scene, so the prefab originals never run.
    private static Sprite[] spritePieces;
    private static Sprite spriteLegal, spriteMarker;
    private static GameObject piece, audioBlackPlay, audioWhitePlay, audioPass, audioIlegal, audioGameOver;

    public static void Main()
    {
        Start();
        Console.WriteLine(Screen());

        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(Command(line) ? Screen() : USAGE);
        }
    }

    /// <summary>
    /// Loads scene "Main" and runs frames until the new game waits for a player.
    /// </summary>
    public static void Start()
    {
        spritePieces = new Sprite[] { new Sprite() { name = "X" }, new Sprite() { name = "O" }, new Sprite() { name = "@" } };
        spriteLegal = new Sprite() { name = "+" };
        spriteMarker = new Sprite() { name = "^" };

        piece = new GameObject("Piece");
        piece.AddComponent<SpriteRenderer>().enabled = false;
        piece.AddComponent<Piece>();

        audioBlackPlay = Sound("black", 0.3f);
        audioWhitePlay = Sound("white", 0.3f);
        audioPass = Sound("pass", 0.5f);
        audioIlegal = Sound("illegal", 0.2f);
        audioGameOver = Sound("gameover", 1.5f);

        Host.Scenes["Main"] = BuildMain;
        SceneManager.LoadScene("Main");
        Host.RunFrames();
    }

    /// <summary>
    /// Runs one command, then frames until nothing is pending; false for a line it does not know.
    /// </summary>
    public static bool Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = (words.Length > 0) ? words[0] : "";
        BoardView view = BoardView.INSTANCE;
        Option option = view.Option.GetComponent<Option>();
        bool options = view.Option.gameObject.activeSelf;
        int row = -1, column = -1, number = 0;
        float value = 0;

        if (command == "debug" && words.Length == 1)
        {
            GameDebug.PrintBoard(Engine.Current.Board);
        }
        else if (command == "tap" && words.Length == 3 && int.TryParse(words[1], out row) && int.TryParse(words[2], out column) && row >= 0 && row < Board.SIZE && column >= 0 && column < Board.SIZE)
        {
            // A click on the square, as the engine sends it.
            foreach (Piece item in view.gameObject.GetComponentsInChildren<Piece>())
            {
                if (item.Row == row && item.Column == column)
                {
                    item.gameObject.SendMessage("OnMouseDown");
                }
            }
        }
        else if (command == "undo" && words.Length == 1)
        {
            // The board's Undo button.
            view.gameObject.SendMessage("Undo");
        }
        else if (command == "menu" && words.Length == 1)
        {
            // The board's Menu button.
            view.gameObject.SendMessage("OnButtonMenu");
        }
        else if (options && command == "opponent" && words.Length == 2 && int.TryParse(words[1], out number))
        {
            option.Opponent.value = number;
            option.OnOpponentChanged(number);
        }
        else if (options && command == "difficult" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            option.Difficult.value = value;
            option.OnDifficultChanged(value);
        }
        else if (options && command == "music" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            option.Music.value = value;
            option.OnMusicChanged(value);
        }
        else if (options && (command == "reset" || command == "exit") && words.Length == 1)
        {
            // The options' Reset and Exit buttons.
            option.gameObject.SendMessage((command == "reset") ? "OnButtonReset" : "OnButtonExit");
        }
        else
        {
            return false;
        }

        Host.RunFrames();
        return true;
    }

    /// <summary>
    /// The message, each side's sprite and score, a line a row with the sprite shown on each
    /// square ('.' where hidden), and the square under the Marker while it shows; while the
    /// options are shown, their values instead of the board.
    /// </summary>
    public static string Screen()
    {
        BoardView view = BoardView.INSTANCE;

        if (view.Option.gameObject.activeSelf)
        {
            Option option = view.Option.GetComponent<Option>();
            return "OPPONENT " + option.Opponent.value + "  DIFFICULT " + option.Difficult.value + "  MUSIC " + option.Music.value;
        }

        string screen = view.Message.text + "\n";
        screen += "BLACK " + view.ImageBlack.sprite.name + " " + view.ScoreBlack.text + "  WHITE " + view.ImageWhite.sprite.name + " " + view.ScoreWhite.text + "\n";

        char[,] squares = new char[Board.SIZE, Board.SIZE];
        string marker = "";
        SpriteRenderer markerRenderer = view.Marker.GetComponent<SpriteRenderer>();

        foreach (Piece item in view.gameObject.GetComponentsInChildren<Piece>())
        {
            SpriteRenderer spriteRenderer = item.GetComponent<SpriteRenderer>();
            squares[item.Row, item.Column] = spriteRenderer.enabled ? spriteRenderer.sprite.name[0] : '.';

            Vector3 position = item.transform.position;
            if (markerRenderer.enabled && position.x == view.Marker.transform.position.x && position.y == view.Marker.transform.position.y)
            {
                marker = "MARKER " + item.Row + " " + item.Column;
            }
        }

        for (int r = 0; r < Board.SIZE; r++)
        {
            for (int c = 0; c < Board.SIZE; c++)
            {
                screen += squares[r, c];
            }

            screen += "\n";
        }

        return screen + marker;
    }

    // Scene "Main" as the engine would load it.
    private static void BuildMain()
    {
        new GameObject("Engine").AddComponent<Engine>();

        BoardView view = new GameObject("Board").AddComponent<BoardView>();
        // The top-left and bottom-right squares: row r, column c stands at x = c, y = 7 - r.
        view.NorthEast = new GameObject("NorthEast");
        view.NorthEast.transform.position = new Vector3() { x = 0, y = 7 };
        view.SouthWest = new GameObject("SouthWest");
        view.SouthWest.transform.position = new Vector3() { x = 7, y = 0 };
        view.Piece = piece;

        view.ScoreBlack = new GameObject("ScoreBlack").AddComponent<Text>();
        view.ScoreWhite = new GameObject("ScoreWhite").AddComponent<Text>();
        view.Message = new GameObject("Message").AddComponent<Text>();
        view.ImageBlack = new GameObject("ImageBlack").AddComponent<Image>();
        view.ImageWhite = new GameObject("ImageWhite").AddComponent<Image>();

        view.Marker = new GameObject("Marker");
        view.Marker.AddComponent<SpriteRenderer>().sprite = spriteMarker;

        view.Thinking = new GameObject("Thinking");
        view.Thinking.AddComponent<SpriteRenderer>().enabled = false;
        GameObject thinkingChild = new GameObject("ThinkingDots");
        thinkingChild.AddComponent<SpriteRenderer>().enabled = false;
        thinkingChild.transform.SetParent(view.Thinking.transform);

        view.AdmobHelper = new GameObject("AdmobHelper").AddComponent<AdmobHelper>();

        GameObject canvas = new GameObject("Option");
        view.Option = canvas.AddComponent<Canvas>();
        Option option = canvas.AddComponent<Option>();
        option.Opponent = Child<Dropdown>(canvas, "Opponent");
        option.Difficult = Child<Slider>(canvas, "Difficult");
        option.Music = Child<Slider>(canvas, "Music");

        view.AudioBlackPlay = audioBlackPlay;
        view.AudioWhitePlay = audioWhitePlay;
        view.AudioPass = audioPass;
        view.AudioIlegal = audioIlegal;
        view.AudioGameOver = audioGameOver;

        view.SpritePieces = spritePieces;
        view.SpriteLegal = spriteLegal;
    }

    private static T Child<T>(GameObject parent, string name) where T : Component, new()
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child.AddComponent<T>();
    }

    private static GameObject Sound(string clip, float length)
    {
        GameObject sound = new GameObject(clip);
        sound.AddComponent<AudioSource>().clip = new AudioClip() { name = clip, length = length };
        sound.AddComponent<Audio>();
        return sound;
    }
}
