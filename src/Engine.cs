using UnityEngine;
using System.Collections.Generic;

public class Engine : MonoBehaviour
{
    public static Engine Current;
    public Board Board = new Board();
    /// <summary>
    /// Each entry is a full board copy taken before a successful human move.
    /// </summary>
    private readonly Stack<Board> _undo = new Stack<Board>();

    // Use this for initialization
    void Awake()
    {
        Current = this;
    }

    public void Init()
    {
        Board.Init();

        _undo.Clear();
    }

    // FindLegal cho turn ke tiep
    public bool CanNext()
    {
        return Board.CanNext();
    }
    // "passed" or NextTurn
    public void NextTurn()
    {
        Board.CurrentTurn = Board.GetOpponent(Board.CurrentTurn);
        Board.FindLegal(); // tinh trước nước đi cho người chơi kế tiếp
    }

    // Play cho turn hien tai
    public bool Play(int row, int column, PlayerType type)
    {
        Board old = Board.Copy();
        // The move is always played for the side whose turn it is; type only decides whether it is
        // undoable.
        bool result = Board.Play(row, column, Board.CurrentTurn);

        if (result && type == PlayerType.HUMAN)
        {
            _undo.Push(old);
        }

        return result;
    }

    public bool CanUndo()
    {
        return (_undo.Count > 0);
    }

    public void Undo()
    {
        // Restores a copy, so the stacked board object is never changed in place.
        Board = _undo.Peek().Copy();
        _undo.Pop();
    }
}
