/*
 * Drives the board scene: builds one Piece object per cell, routes taps and bot turns into
 * Engine.Current, and redraws pieces, legal markers, scores and messages from the engine's Board.
 * A human move goes through OnPieceTapped, a bot move through the BotPlay coroutine. Both call
 * Engine.Play, then Invalidate to draw the move while CurrentTurn is still the mover, then
 * OnNextTurn or OnPassed. Those switch the turn and may start BotPlay again, so bot turns chain
 * until a human must move or the game ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class BoardView : MonoBehaviour
{
    public GameObject NorthEast;
    public GameObject SouthWest;
    public GameObject Piece;
    public Text ScoreBlack, ScoreWhite;
    public PlayerType PlayerBlack, PlayerWhite;

    /// <summary>
    /// Awake keeps the first instance and destroys the GameObject of any later one.
    /// </summary>
    public static BoardView INSTANCE = null;

    public GameObject AudioBlackPlay, AudioWhitePlay, AudioPass, AudioIlegal, AudioGameOver;
    public GameObject Marker;
    public Text Message;

    public Image ImageBlack, ImageWhite;

    public AdmobHelper AdmobHelper;
    public GameObject Thinking;

    public Canvas Option;

    public Sprite[] SpritePieces;
    public Sprite SpriteBlack, SpriteWhite, SpriteLegal;

    #region define

    [HideInInspector]
    private bool _gameOver;
    [HideInInspector]
    private Piece[,] _pieces;

    GenMove gen;

    public Vector3 PointNorthEast { get { return NorthEast.transform.position; } }
    public Vector3 PointSouthWest { get { return SouthWest.transform.position; } }
    private Vector3 PointCenter
    {
        get
        {
            return new Vector3()
            {
                x = (PointNorthEast.x + PointSouthWest.x) / 2,
                y = (PointNorthEast.y + PointSouthWest.y) / 2
            };
        }
    }

    /// <summary>
    /// Spacing between neighbouring cells: the corner-to-corner span divided by SIZE - 1 = 7 gaps,
    /// taken as an absolute value on each axis.
    /// </summary>
    public Vector2 Distance
    {
        get
        {
            Vector3 v = PointSouthWest - PointNorthEast;

            return new Vector2(Mathf.Abs(v.x / (Board.SIZE - 1f)), Mathf.Abs(v.y / (Board.SIZE - 1f)));
        }
    }
    #endregion

    #region piece thinking
    void Awake()
    {
        if (BoardView.INSTANCE == null)
        {
            BoardView.INSTANCE = this;
        }
        else if (BoardView.INSTANCE != this)
        {
            Destroy(gameObject);
        }
    }

    IEnumerator Start()
    {
        AdmobHelper.RequestBanner();
        AdmobHelper.RequestInterstitial();
        RandomPiece();
        ImageBlack.sprite = SpriteBlack;
        ImageWhite.sprite = SpriteWhite;
        _gameOver = false;

        // PlayerPrefs.GetInt returns 0 for a missing key, so an unset side becomes the PlayerType
        // whose value is 0.
        PlayerBlack = (PlayerType)PlayerPrefs.GetInt("BLACK");
        PlayerWhite = (PlayerType)PlayerPrefs.GetInt("WHITE");

        #region DIFFICULT
        Engine.Current.Init();
        // Maps the stored value to a level from 1 to 3, e.g. 0.5 → 50 → 50 % 3 = 2 → level 3.
        int diff = (int)(PlayerPrefs.GetFloat("DIFFICULT") * 100);
        int difficult = (diff % 3) + 1;
        gen = new GenMove(difficult);
        
        #endregion

        _pieces = new Piece[Board.SIZE, Board.SIZE];
        GeneratePicece();

        UpdateUI();

        // Black moves first after Init, so a bot playing black has to start here.
        if (PlayerBlack == PlayerType.BOT)
        {
            yield return StartCoroutine(BotPlay());
        }
    }
    /// <summary>
    /// Scores are the sizes of the black and white sets; the marker follows LastMove and is hidden
    /// when there is none, as after Init.
    /// </summary>
    private void UpdateUI()
    {
        ScoreBlack.text = Engine.Current.Board.Blacks.Count.ToString();
        ScoreWhite.text = Engine.Current.Board.Whites.Count.ToString();
        if (Engine.Current.Board.LastMove != null)
        {
            var piece = _pieces[Engine.Current.Board.LastMove.Row, Engine.Current.Board.LastMove.Column];
            Marker.GetComponent<SpriteRenderer>().enabled = true;
            Marker.transform.position = piece.transform.position;
        }
        else
        {
            Marker.GetComponent<SpriteRenderer>().enabled = false;
        }

        if (_gameOver)
        {
            if (Engine.Current.Board.Blacks.Count > Engine.Current.Board.Whites.Count)
            {
                Message.text = "PLAYER 1 WIN!";
            }
            else if (Engine.Current.Board.Whites.Count > Engine.Current.Board.Blacks.Count)
            {
                Message.text = "PLAYER 2 WIN!";
            }
            else
            {
                Message.text = "GAME DRAW!";
            }
        }
        else
        {
            if (Engine.Current.Board.CurrentTurn == Board.BLACK)
            {
                Message.text = "PLAYER 1 TURN";
            }
            else
            {
                Message.text = "PLAYER 2 TURN";
            }
        }
    }

    void GeneratePicece()
    {
        for (int r = 0; r < Board.SIZE; r++)
        {
            for (int c = 0; c < Board.SIZE; c++)
            {
                var position = GetPosition(r, c);
                var go = Instantiate(Piece, position, Quaternion.identity);
                go.transform.SetParent(this.gameObject.transform);
                go.GetComponent<Piece>().Row = r;
                go.GetComponent<Piece>().Column = c;

                _pieces[r, c] = go.GetComponent<Piece>();

                if (Engine.Current.Board.Pieces[r, c] != Board.EMPTY)
                {
                    _pieces[r, c].Show(Engine.Current.Board.Pieces[r, c]);
                }
            }
        }

        DrawLegal(true);
    }

    /// <summary>
    /// Row 0, column 0 sits on the NorthEast anchor; each row steps down by Distance.y and each
    /// column moves along x by Distance.x, with z left at 0.
    /// </summary>
    private Vector3 GetPosition(int row, int column)
    {
        return new Vector3()
        {
            x = PointNorthEast.x + (Distance.x * column),
            y = PointNorthEast.y - (Distance.y * row)
        };
    }
    #endregion

    #region ingame
    IEnumerator OnPieceTapped(GameObject g)
    {
        // Taps are ignored while a bot is to move or after the game ends, which also covers taps
        // during the bot's thinking delay.
        if (IsBotTurn() || _gameOver)
        {
            yield break;
        }

        Piece piece = g.GetComponent<Piece>();

        // Engine.Play records an undo snapshot for HUMAN moves only.
        if (Engine.Current.Play(piece.Row, piece.Column, PlayerType.HUMAN))
        {
            Invalidate(piece);

            // CanNext asks whether the opponent has a move; if not, OnPassed decides between a
            // pass and the end of the game.
            if (Engine.Current.CanNext())
            {
                OnNextTurn();

                if (IsBotTurn())
                {
                    yield return StartCoroutine(BotPlay());
                }
            }
            else
            {
                OnPassed();
            }
        }
        else
        {
            Instantiate(AudioIlegal);
        }
    }

    private void DrawPiece(Piece piece)
    {
        if (Engine.Current.Board.CurrentTurn == Board.BLACK)
        {
            Instantiate(AudioBlackPlay);
        }
        else
        {
            Instantiate(AudioWhitePlay);
        }

        piece.Show(Engine.Current.Board.CurrentTurn);
    }
    /// <summary>
    /// With show false, only the cells in Legals are hidden; Play already removed the square just
    /// taken, so the new piece stays visible.
    /// </summary>
    private void DrawLegal(bool show)
    {
        foreach (var item in Engine.Current.Board.Legals)
        {
            int r = item.Row;
            int c = item.Column;

            if (show)
            {
                _pieces[r, c].Show(Board.LEGAL);
            }
            else
            {
                _pieces[r, c].Hide();
            }
        }
    }
    /// <summary>
    /// Flipped squares are drawn in CurrentTurn's colour, which is the mover's colour only until
    /// the turn switches.
    /// </summary>
    private void DrawReverse()
    {
        foreach (var item in Engine.Current.Board.Reverses)
        {
            int r = item.Row;
            int c = item.Column;

            _pieces[r, c].Show(Engine.Current.Board.CurrentTurn);
        }
    }

    private bool IsBotTurn()
    {
        return (Engine.Current.Board.CurrentTurn == Board.BLACK && PlayerBlack == PlayerType.BOT) || (Engine.Current.Board.CurrentTurn == Board.WHITE && PlayerWhite == PlayerType.BOT);
    }

    public IEnumerator BotPlay()
    {
        // Shows the thinking indicator and waits 0.25 s before and after the search so that it is
        // visible.
        Think(true);
        yield return new WaitForSeconds(0.25f);

        // The callers here start BotPlay only after finding that the side to move has moves, so
        // the search works on a non-empty Legals.
        Point p = gen.Next(Engine.Current.Board);
        yield return new WaitForSeconds(0.25f);

        Think(false);

        // PlayerType.BOT keeps bot moves off the undo stack, so Undo returns to the position
        // before the last human move and also reverts any bot replies.
        Engine.Current.Play(p.Row, p.Column, PlayerType.BOT);

        Piece piece = _pieces[Engine.Current.Board.LastMove.Row, Engine.Current.Board.LastMove.Column];
        Invalidate(piece);

        if (Engine.Current.CanNext())
        {
            OnNextTurn();

            if (IsBotTurn())
            {
                yield return StartCoroutine(BotPlay());
            }
        }
        else
        {
            OnPassed();
        }
    }

    private void OnNextTurn()
    {
        Engine.Current.NextTurn();
        DrawLegal(true);

        UpdateUI();
    }

    /// <summary>
    /// Entered when the opponent of the side that just moved has no move. The first NextTurn hands
    /// the turn to that opponent, and CanNext then tests the side that just moved; if it cannot
    /// move either, the game ends. Otherwise the second NextTurn returns the turn to it, and
    /// "PASSED" stays shown until the next UpdateUI.
    /// </summary>
    private void OnPassed()
    {
        Engine.Current.NextTurn();
        if (!Engine.Current.CanNext())
        {
            OnGameOver();
        }
        else
        {
            Instantiate(AudioPass);
            Message.text = "PASSED";

            Engine.Current.NextTurn();
            DrawLegal(true);

            if (IsBotTurn())
            {
                // Started without yield, so it runs as its own coroutine.
                StartCoroutine(BotPlay());
            }
        }
    }

    private void OnGameOver()
    {
        _gameOver = true;
        Instantiate(AudioGameOver);
        UpdateUI();

        AdmobHelper.ShowInterstitial();
    }

    public void OnButtonMenu()
    {
        gameObject.SetActive(false);
        // The Option canvas calls exit when it closes: the board reappears, and reset reloads the
        // Main scene.
        Option.GetComponent<Option>().exit = new OnExit((bool reset) =>
        {
            gameObject.SetActive(true);
            if (reset)
            {
                SceneManager.LoadScene("Main");
            }
        });
        Option.gameObject.SetActive(true);
    }

    /// <summary>
    /// Order matters: the move and the flips are drawn while CurrentTurn is still the mover, and
    /// the old legal markers are hidden before OnNextTurn shows the next side's.
    /// </summary>
    private void Invalidate(Piece piece)
    {
        DrawPiece(piece);
        DrawLegal(false);
        DrawReverse();

        UpdateUI();
    }
    /// <summary>
    /// Redraws every cell from the grid, as needed after Undo replaces the board.
    /// </summary>
    public void DrawBoard()
    {
        for (int r = 0; r < Board.SIZE; r++)
        {
            for (int c = 0; c < Board.SIZE; c++)
            {
                var piece = _pieces[r, c];
                piece.Show(Engine.Current.Board.Pieces[r, c]);
            }
        }

        DrawLegal(true);

        UpdateUI();
    }
    public void Undo()
    {
        // Undo is not allowed once the game is over.
        if (_gameOver)
        {
            return;
        }

        if (Engine.Current.CanUndo())
        {
            Engine.Current.Undo();
            DrawBoard();
        }
    }

    private void Think(bool enabled)
    {
        // GetComponentsInChildren also returns the Thinking object's own renderer.
        Thinking.GetComponent<Renderer>().enabled = enabled;
        Renderer[] rs = Thinking.GetComponentsInChildren<Renderer>();
        foreach (var item in rs)
        {
            item.enabled = enabled;
        }
    }
    
    /// <summary>
    /// Picks two different sprites for black and white; SpritePieces needs at least two entries,
    /// since the loop stops only on an index different from black's.
    /// </summary>
    private void RandomPiece()
    {
        // Random Sprite
        int black = UnityEngine.Random.Range(0, SpritePieces.Length);

        SpriteBlack = SpritePieces[black];

        while (true)
        {
            int white = UnityEngine.Random.Range(0, SpritePieces.Length);

            if (white != black)
            {
                SpriteWhite = SpritePieces[white];
                break;
            }
        }
    }
    #endregion
}
