/*
 * Holds an 8×8 Othello-style position: a grid of cell codes, sets of black and white squares,
 * legal moves for the side to move, and the squares flipped by the latest move. Init places the
 * four centre pieces and computes Legals. Play places a piece and flips the captured lines but
 * leaves CurrentTurn unchanged, so callers switch the turn and call FindLegal afterwards. Copy
 * gives the independent boards used for undo and search.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Board
{
    public const int SIZE = 8;
    public const int EMPTY = 0;
    public const int BLACK = 1;
    public const int WHITE = 2;
    public const int LEGAL = 3;

    public int CurrentTurn; // 1 is black. 2 is white.
    public Point LastMove;

    /// <summary>
    /// Paired row and column steps for the eight neighbouring directions; index i in both arrays
    /// forms one direction, e.g. i = 0 is (-1, +1) and i = 3 is (+1, 0).
    /// </summary>
    private readonly int[] dr8 = { -1, 0, 1, 1, 1, 0, -1, -1 };
    private readonly int[] dc8 = { 1, 1, 1, 0, -1, -1, -1, 0 };
    /// <summary>
    /// Pieces is the grid of record; Blacks and Whites mirror it and are updated together with it,
    /// so the set sizes are the scores.
    /// </summary>
    public readonly int[,] Pieces = new int[SIZE, SIZE];
    /// <summary>
    /// Legal moves for CurrentTurn; FindLegal() replaces the whole set, and Play removes the square
    /// just taken.
    /// </summary>
    public HashSet<Point> Legals = new HashSet<Point>();
    public readonly HashSet<Point> Blacks = new HashSet<Point>();
    public readonly HashSet<Point> Whites = new HashSet<Point>();
    /// <summary>
    /// Squares flipped by the last successful Play, cleared at its start; Copy does not carry it
    /// over.
    /// </summary>
    public readonly HashSet<Point> Reverses = new HashSet<Point>();

    # region main
    public void Init()
    {
        for (int i = 0; i < SIZE; i++)
        {
            for (int j = 0; j < SIZE; j++)
            {
                Pieces[i, j] = EMPTY;
            }
        }

        Blacks.Clear();
        Whites.Clear();
        Legals.Clear();
        Reverses.Clear();

        Pieces[3, 3] = WHITE;
        Pieces[4, 4] = WHITE;
        Pieces[3, 4] = BLACK;
        Pieces[4, 3] = BLACK;

        Whites.Add(new Point(3, 3));
        Whites.Add(new Point(4, 4));
        Blacks.Add(new Point(3, 4));
        Blacks.Add(new Point(4, 3));

        CurrentTurn = BLACK;
        LastMove = null;

        FindLegal();
    }
    //-------------------------------------------------------
    public int GetOpponent(int turn)
    {
        if (turn == BLACK)
        {
            return WHITE;
        }
        else if (turn == WHITE)
        {
            return BLACK;
        }

        // Any value other than BLACK or WHITE has no opponent and yields EMPTY.
        return EMPTY;
    }
    private HashSet<Point> GetListPoint(int type)
    {
        if (type == BLACK)
        {
            return Blacks;
        }

        // Any type other than BLACK, including EMPTY, maps to the white set.
        return Whites;
    }
    private bool IsValid(int r, int c)
    {
        if (r < 0 || c < 0 || r >= SIZE || c >= SIZE)
        {
            return false;
        }

        return true;
    }

    public void FindLegal()
    {
        // FindLegal cho turn hien tai !!!
        Legals = FindLegal(CurrentTurn);
    }
    /// <summary>
    /// Checks the opponent of CurrentTurn without touching Legals, so the current side's moves stay
    /// intact.
    /// </summary>
    public bool CanNext()
    {
        // FindLegal cho turn ke tiep !!!
        HashSet<Point> legals = FindLegal(GetOpponent(CurrentTurn));
        return legals.Count > 0;
    }
    /// <summary>
    /// Searches outward from each of type's own pieces. A direction qualifies only when the
    /// neighbour is an opponent piece. The walk then crosses opponent pieces: the first empty
    /// square is recorded as legal, while reaching its own piece or the edge ends that direction.
    /// Example: black at (3,4) looking left passes white (3,3) and finds (3,2) empty, so (3,2) is
    /// legal.
    /// </summary>
    private HashSet<Point> FindLegal(int type)
    {
        HashSet<Point> legal = new HashSet<Point>();
        HashSet<Point> listPoint = GetListPoint(type);

        foreach (Point item in listPoint)
        {
            int r = item.Row;
            int c = item.Column;

            for (int i = 0; i < 8; i++)
            {
                int rr = r + dr8[i];
                int cc = c + dc8[i];

                if (!IsValid(rr, cc) || Pieces[rr, cc] != GetOpponent(type))
                {
                    continue;
                }

                rr += dr8[i];
                cc += dc8[i];

                while (IsValid(rr, cc))
                {
                    int value = Pieces[rr, cc];

                    if (value == EMPTY)
                    {
                        legal.Add(new Point(rr, cc));
                        break;
                    }
                    else if (value == type)
                    {
                        break;
                    }
                    else
                    {
                        rr += dr8[i];
                        cc += dc8[i];
                    }
                }
            }
        }

        return legal;
    }
    //-------------------------------------------------------
    public bool Play(int row, int col, int type)
    {
        Point point = new Point(row, col);

        // Rejects a move by the wrong side, onto an occupied cell, or outside the precomputed
        // Legals, so Legals must be current for CurrentTurn before calling.
        if (type != CurrentTurn || Pieces[row, col] != EMPTY || !Legals.Contains(point))
        {
            return false;
        }

        Reverses.Clear();

        HashSet<Point> playerList = GetListPoint(type);
        HashSet<Point> opponentList = GetListPoint(GetOpponent(type));

        Pieces[row, col] = type;
        playerList.Add(point);
        Legals.Remove(point);
        LastMove = point;

        for (int i = 0; i < 8; i++)
        {
            int r = row + dr8[i];
            int c = col + dc8[i];

            if (!IsValid(r, c) || Pieces[r, c] == type || Pieces[r, c] == EMPTY)
            {
                continue;
            }

            r += dr8[i];
            c += dc8[i];

            while (IsValid(r, c))
            {
                int value = Pieces[r, c];

                if (value == EMPTY)
                {
                    break;
                }
                else if (value == type)
                {
                    // Counts the cells between the move and the bracketing own piece; on diagonals
                    // the row and column gaps are equal, so either axis works. Example: moving at
                    // (2,3) and finding its own piece at (4,3) gives |4-2| - 1 = 1, flipping
                    // (3,3).
                    int distance = 0;

                    if (r == row)
                    {
                        distance = Math.Abs(c - col);
                    }
                    else
                    {
                        distance = Math.Abs(r - row);
                    }

                    distance -= 1;

                    for (int j = 1; j <= distance; j++)
                    {
                        int rrr = row + dr8[i] * j;
                        int ccc = col + dc8[i] * j;

                        Pieces[rrr, ccc] = type;

                        Point rrrcc = new Point(rrr, ccc);
                        playerList.Add(rrrcc);
                        opponentList.Remove(rrrcc);

                        Reverses.Add(rrrcc);
                    }

                    break;
                }
                else
                {
                    r += dr8[i];
                    c += dc8[i];
                }
            }
        }

        return true;
    }
    //-------------------------------------------------------
    public Board Copy()
    {
        // Rebuilds Blacks and Whites from the grid, so the copy shares no collections with this
        // board; Reverses starts empty.
        Board board = new Board();

        board.CurrentTurn = this.CurrentTurn;

        if (LastMove != null)
        {
            board.LastMove = new Point(LastMove.Row, LastMove.Column);
        }

        for (int i = 0; i < SIZE; i++)
        {
            for (int j = 0; j < SIZE; j++)
            {
                board.Pieces[i, j] = this.Pieces[i, j];

                if (Pieces[i, j] == BLACK)
                {
                    board.Blacks.Add(new Point(i, j));
                }
                else if (Pieces[i, j] == WHITE)
                {
                    board.Whites.Add(new Point(i, j));
                }
            }
        }

        foreach (Point item in Legals)
        {
            board.Legals.Add(new Point(item.Row, item.Column));
        }

        return board;
    }
    #endregion
}
