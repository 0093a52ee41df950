using UnityEngine;

public class Piece : MonoBehaviour
{
    public int Row, Column;

    /// <summary>
    /// BLACK, WHITE and LEGAL show their sprite; anything else, EMPTY included, hides the square.
    /// </summary>
    public void Show(int type)
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

        if (type == Board.BLACK)
        {
            spriteRenderer.sprite = BoardView.INSTANCE.SpriteBlack;
        }
        else if (type == Board.WHITE)
        {
            spriteRenderer.sprite = BoardView.INSTANCE.SpriteWhite;
        }
        else if (type == Board.LEGAL)
        {
            spriteRenderer.sprite = BoardView.INSTANCE.SpriteLegal;
        }
        else
        {
            Hide();
            return;
        }

        spriteRenderer.enabled = true;
    }

    public void Hide()
    {
        GetComponent<SpriteRenderer>().enabled = false;
    }

    // A tap on the square; the view decides whether the move is played.
    void OnMouseDown()
    {
        BoardView.INSTANCE.StartCoroutine("OnPieceTapped", gameObject);
    }
}
