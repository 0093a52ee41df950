/*
 * Options panel that loads saved difficulty, opponent and music volume into its UI controls, keeps
 * edits in private fields through the change handlers, and writes them to PlayerPrefs only when
 * OnButtonReset runs; either button hides the panel and tells exit whether settings were saved.
 */
using UnityEngine;
using UnityEngine.UI;


public class Option : MonoBehaviour
{
    public Slider Difficult, Music;
    public Dropdown Opponent;
    public OnExit exit;

    private float difficult, music;
    private int bot;

    public void Awake()
    {
        // The panel starts hidden until something activates it.
        this.gameObject.SetActive(false);
    }

    public void Start()
    {
        bot = PlayerPrefs.GetInt("BOT");
        Opponent.value = bot;

        // A first run, with no saved volume, starts at full volume; a saved 0 stays muted.
        music = PlayerPrefs.GetFloat("MUSIC", 1.0f);

        Music.value = music;
        difficult = PlayerPrefs.GetFloat("DIFFICULT");
        Difficult.value = difficult;
    }

    public void OnButtonExit()
    {
        this.gameObject.SetActive(false);
        // Edits made since opening stay unsaved in the fields.
        exit(false);
    }

    public void OnButtonReset()
    {
        PlayerPrefs.SetFloat("DIFFICULT", difficult);
        PlayerPrefs.SetInt("BOT", bot);
        
        // The opponent choice becomes two flags: 1 sets BLACK, 2 sets WHITE, and any other value
        // clears both.
        switch (bot)
        {
            case 1: PlayerPrefs.SetInt("BLACK", 1); PlayerPrefs.SetInt("WHITE", 0); break;
            case 2: PlayerPrefs.SetInt("BLACK", 0); PlayerPrefs.SetInt("WHITE", 1); break;
            default: PlayerPrefs.SetInt("BLACK", 0); PlayerPrefs.SetInt("WHITE", 0); break;
        }

        PlayerPrefs.SetFloat("MUSIC", music);
        AudioListener.volume = music;

        this.gameObject.SetActive(false);
        exit(true);
    }

    public void OnDifficultChanged(float changed)
    {
        difficult = changed;
    }

    public void OnOpponentChanged(int id)
    {
        bot = id;
    }

    public void OnMusicChanged(float changed)
    {
        music = changed;
    }
}
