/*
 * Each scene name is tied to a builder that PlayerLoop runs at the end of the frame in which that
 * scene is loaded, after the old objects are destroyed and before any new behaviour gets Awake, so
 * fields set here are in place for Awake and Start. Each builder first empties dictButton, then
 * adds its buttons with their handlers. The game modes share BuildGame, which fills the mode
 * script's fields and binds its buttons by name through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scenes that Unity would load from files, with the objects, names and fields
/// that the scripts look up, and binds the loaded scene's buttons to the scripts' handlers.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Keyed by object name, so a second button with the same name in one scene replaces the first;
    /// the object is a child of the button's panel, so hiding the panel hides the button from Press
    /// and from the printed button list.
    /// </summary>
    public static readonly Dictionary<string, (GameObject go, Action fnClick)> dictButton = new Dictionary<string, (GameObject, Action)>();

    private static readonly Sprite[] arrCardSprite = Enumerable.Range(0, 81).Select(i => new Sprite { name = "card" + i }).ToArray();
    private static readonly AudioClip[] arrClipBGM = { Clip("bgm1", 20), Clip("bgm2", 25), Clip("bgm3", 30) };

    public static void Register()
    {
        PlayerLoop.RegisterScene("Loading", BuildLoading);
        PlayerLoop.RegisterScene("Lobby", BuildLobby);
        PlayerLoop.RegisterScene("Game", () => BuildGame<Single>(true));
        PlayerLoop.RegisterScene("GameEasy", () => BuildGame<GameEasy>(true));
        PlayerLoop.RegisterScene("TimeLimit", () => BuildGame<TimeLimit>(false));
        PlayerLoop.RegisterScene("TimeLimitEasy", () => BuildGame<TimeLimitEasy>(false));
        PlayerLoop.RegisterScene("GameResult", BuildGameResult);
    }

    private static void BuildLoading()
    {
        // Objects of the old scene are destroyed but still report activeInHierarchy as true, so
        // without this the old scene's buttons could still be pressed.
        dictButton.Clear();
        // Set before Loading's Start, which runs in the next frame, builds the card dictionary
        // from these sprites and loads the lobby.
        new GameObject("Loading").AddComponent<Loading>().arrCardSprite = arrCardSprite;
    }

    private static void BuildLobby()
    {
        dictButton.Clear();
        Lobby cLobby = new GameObject("Lobby").AddComponent<Lobby>();
        cLobby.arrClip = arrClipBGM;
        GameObject goCanvas = new GameObject("Canvas");
        for (int i = 0; i < 4; i++)
        {
            // A fresh copy for each pass, because the lambdas capture it; capturing i would give
            // every button the value 4, past the end of Lobby's scene list.
            int nMode = i;
            Button(goCanvas, "btStart" + nMode, () => cLobby.BT_START(nMode));
            Button(goCanvas, "btContinue" + nMode, () => cLobby.BT_CONTINUE(nMode));
        }
    }

    /// <summary>
    /// The mode's script gets its fields and its buttons by name, as Unity's scene file gives them.
    /// </summary>
    private static void BuildGame<T>(bool bRemainCard) where T : MonoBehaviour, new()
    {
        dictButton.Clear();
        GameObject goMain = new GameObject("GameObject");
        // Added before the mode script, so in each frame its Start and Update run first, as
        // PlayerLoop walks components in the order they were added.
        goMain.AddComponent<GameEngine>();
        T cScript = goMain.AddComponent<T>();
        // GetField sees public fields only, so a mode type without one of these names makes
        // SetField throw.
        SetField(cScript, "pfCard", CardPrefab());
        SetField(cScript, "Soundsource", goMain.AddComponent<AudioSource>());
        SetField(cScript, "ClickClipBingo", Clip("bingo", 1));
        SetField(cScript, "ClickClipWrong", Clip("wrong", 1));
        goMain.AddComponent<admob>();

        GameObject goCanvas = new GameObject("Canvas");
        Child(goCanvas, "txTime").AddComponent<Text>();
        Child(goCanvas, "txScore").AddComponent<Text>();
        if (bRemainCard)
        {
            Child(goCanvas, "txRemainCard").AddComponent<Text>();
        }
        // The named method must take no arguments and return void to match Action; otherwise
        // CreateDelegate throws.
        Button(goCanvas, "btHint", Handler(cScript, "Hint"));
        Button(goCanvas, "btHowto", Handler(cScript, "BT_HOWTO"));

        // Its buttons are its children, so while it is inactive they are neither listed on screen
        // nor pressable.
        GameObject plPaused = new GameObject("plPaused");
        Button(plPaused, "btResume", Handler(cScript, "BT_RESUME"));
        Button(plPaused, "btMainMenu", Handler(cScript, "BT_MAINMENU"));
        Button(plPaused, "btExit", Handler(cScript, "BT_EXIT"));
        GameObject plHowto = new GameObject("plHowto");
        Button(plHowto, "btHowtoExit", Handler(cScript, "BT_HOWTOEXIT"));

        // The deck: below and left of every card place, as a card stops once at or past its place.
        new GameObject("set-card").transform.position = new Vector3(-3, -3, 0);
    }

    private static void BuildGameResult()
    {
        dictButton.Clear();
        GameObject goPanel = new GameObject("Panel");
        foreach (string strName in new[] { "txTime", "txScore", "txWrong", "txHints" })
        {
            Child(goPanel, strName).AddComponent<Text>();
        }
        GameObject goResult = new GameObject("GameResult");
        GameResult cResult = goResult.AddComponent<GameResult>();
        cResult.source = goResult.AddComponent<AudioSource>();
        cResult.ClickClip = Clip("click", 1);
        Button(goPanel, "btReplay", cResult.BT_REPLAY);
        Button(goPanel, "btMainMenu", cResult.BT_MAINMENU);
        Button(goPanel, "btExit", cResult.BT_EXIT);
    }

    private static GameObject CardPrefab()
    {
        GameObject pfCard = PlayerLoop.CreatePrefab("Card");
        // Copies keep the tag, so Program.Cards finds each instantiated card, while the prefab
        // itself is outside the scene and is never found.
        pfCard.tag = "Card";
        pfCard.AddComponent<SpriteRenderer>();
        Card cCard = pfCard.AddComponent<Card>();
        cCard.pfSelect = PlayerLoop.CreatePrefab("Select");
        // Instantiate copies components member by member, so every card copy refers to these same
        // two prefabs.
        cCard.pfWrong = PlayerLoop.CreatePrefab("Wrong");
        return pfCard;
    }

    private static AudioClip Clip(string strName, int nSeconds)
    {
        // Length is samples divided by frequency, so Clip("bgm2", 25) gives 1,102,500 / 44100 = 25
        // seconds of mono sound.
        return AudioClip.Create(strName, nSeconds * 44100, 1, 44100, false);
    }

    private static GameObject Child(GameObject goParent, string strName)
    {
        GameObject go = new GameObject(strName);
        go.transform.SetParent(goParent.transform);
        return go;
    }

    private static void Button(GameObject goParent, string strName, Action fnClick)
    {
        dictButton[strName] = (Child(goParent, strName), fnClick);
    }

    private static Action Handler(object cScript, string strMethod)
    {
        return (Action)Delegate.CreateDelegate(typeof(Action), cScript, strMethod);
    }

    private static void SetField(object cScript, string strField, object value)
    {
        cScript.GetType().GetField(strField).SetValue(cScript, value);
    }
}
