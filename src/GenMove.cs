/*
 * Chooses a move for the side to move by fixed-depth minimax over board copies, scoring leaves by
 * a piece-weight difference in black's favour. Next dispatches to GenBlack or GenWhite by
 * CurrentTurn, and each tries every legal move. MinVal and MaxVal then alternate: each plays every
 * legal reply on a copy, switches the turn and recomputes Legals, until the level reaches
 * _difficult.
 */
using UnityEngine;
using System;

public class GenMove : MonoBehaviour
{
    private int _difficult = 1;

    public GenMove(int difficult)
    {
        // Search depth below the root move; BoardView's level 1 to 3 gives 2 to 4, so the tree
        // spans 3 to 5 plies counting the root move.
        _difficult = difficult + 1;
    }

    /// <summary>
    /// Scores each piece 25 on a corner, 5 on another edge square and 1 elsewhere. The checks treat
    /// the hash code as a square index from 0 to 63, with 0, 7, 56 and 63 as corners. A positive
    /// result means black is ahead.
    /// </summary>
    public int Eval(Board board)
    {
        int white = 0;
        int black = 0;

        foreach (Point p in board.Blacks)
        {
            int value = p.GetHashCode();

            if (value == 0 || value == 7 || value == 56 || value == 63)
            {
                black += 25;
            }
            else if (value % Board.SIZE == 0 || value % Board.SIZE == 7 || value / Board.SIZE == 0 || value / Board.SIZE == 7)
            {
                black += 5;
            }
            else
            {
                black += 1;
            }
        }

        foreach (Point p in board.Whites)
        {
            int value = p.GetHashCode();

            if (value == 0 || value == 7 || value == 56 || value == 63)
            {
                white += 25;
            }
            else if (value % Board.SIZE == 0 || value % Board.SIZE == 7 || value / Board.SIZE == 0 || value / Board.SIZE == 7)
            {
                white += 5;
            }
            else
            {
                white += 1;
            }
        }

        return (black - white);
    }

    private int MaxVal(Board board, int level)
    {
        if (level == _difficult)
        {
            return Eval(board);
        }

        // With no legal move the loop does not run and int.MinValue is returned; a side without a
        // move is not passed here.
        int max = int.MinValue;

        foreach (var item in board.Legals)
        {
            Board newBoard = board.Copy();
            newBoard.Play(item.Row, item.Column, newBoard.CurrentTurn);
            // Hands the turn over, as Engine.NextTurn does, so the next level plays the opponent.
            newBoard.CurrentTurn = newBoard.GetOpponent(newBoard.CurrentTurn);
            newBoard.FindLegal();
            max = Math.Max(max, MinVal(newBoard, level + 1));
            newBoard = null;
        }

        return max;
    }

    private int MinVal(Board board, int level)
    {
        if (level == _difficult)
        {
            return Eval(board);
        }

        int min = int.MaxValue;

        foreach (var item in board.Legals)
        {
            Board newBoard = board.Copy();
            newBoard.Play(item.Row, item.Column, newBoard.CurrentTurn);
            newBoard.CurrentTurn = newBoard.GetOpponent(newBoard.CurrentTurn);
            newBoard.FindLegal();
            min = Math.Min(min, MaxVal(newBoard, level + 1));
            newBoard = null;
        }

        return min;
    }

    /// <summary>
    /// Ties go to the later move because of &lt;=; returns null when Legals is empty.
    /// </summary>
    private Point GenBlack(Board board)
    {
        Point p = null;
        int max = int.MinValue;

        foreach (var item in board.Legals)
        {
            Board newBoard = board.Copy();
            newBoard.Play(item.Row, item.Column, Board.BLACK);
            newBoard.CurrentTurn = newBoard.GetOpponent(newBoard.CurrentTurn);
            newBoard.FindLegal();

            int obj = MinVal(newBoard, 0);

            if (max <= obj)
            {
                max = obj;
                p = item;
            }

            newBoard = null;
        }

        return p;
    }

    private Point GenWhite(Board board)
    {
        Point p = null;
        int min = int.MaxValue;

        foreach (var item in board.Legals)
        {
            Board newBoard = board.Copy();
            newBoard.Play(item.Row, item.Column, Board.WHITE);
            newBoard.CurrentTurn = newBoard.GetOpponent(newBoard.CurrentTurn);
            newBoard.FindLegal();

            int obj = MaxVal(newBoard, 0);

            // The same rule holds for white: ties go to the later move because of >=.
            if (min >= obj)
            {
                min = obj;
                p = item;
            }

            newBoard = null;
        }

        return p;
    }

    public Point Gen(Board board, int type)
    {
        Point p = null;

        if (type == Board.BLACK)
        {
            p = GenBlack(board);
        }
        else
        {
            p = GenWhite(board);
        }

        return p;
    }

    /// <summary>
    /// Returns the first legal move in the set's enumeration order for the engine's current board,
    /// or null if there is none.
    /// </summary>
    public Point Random()
    {
        Point p = null;
        foreach (var item in Engine.Current.Board.Legals)
        {
            p = item;
            break;
        }
        return p;
    }

    public Point Next(Board board)
    {
        return Gen(board, board.CurrentTurn);
    }
}
