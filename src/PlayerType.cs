/// <summary>
/// Stored as an int in the preferences "BLACK" and "WHITE": 1 for the computer's side, 0 otherwise.
/// </summary>
public enum PlayerType
{
    HUMAN = 0,
    BOT = 1
}
