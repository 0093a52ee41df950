/*
 * Logs a board's grid to the console, one row of cell codes per line, then a checksum that weights
 * each code by its square index r * 8 + c.
 */
using UnityEngine;

public class GameDebug
{
    public static void PrintBoard(Board board)
    {
        Debug.Log("================================");

        long sum = 0;
        for (int r = 0; r < Board.SIZE; r++)
        {
            string msg = "|";

            for (int c = 0; c < Board.SIZE; c++)
            {
                msg += board.Pieces[r, c];
                sum += (board.Pieces[r, c] * (r * Board.SIZE + c));
            }

            msg += "|";
            Debug.Log(msg);
        }

        Debug.Log("================================");
        Debug.Log("SUM: " + sum);
    }
}
