using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts a new game or continues the saved one in a mode: 0 Game, 1 GameEasy, 2 TimeLimit,
/// 3 TimeLimitEasy.
/// </summary>
public class Lobby : MonoBehaviour
{
    public static int nGameMode;
    public static bool bIsContinue;
    public static AudioClip[] arrClipBGM;

    public AudioClip[] arrClip;

    private static readonly string[] arrSceneName = { "Game", "GameEasy", "TimeLimit", "TimeLimitEasy" };

    void Start()
    {
        arrClipBGM = arrClip;
    }

    public void BT_START(int nMode)
    {
        nGameMode = nMode;
        bIsContinue = false;
        SceneManager.LoadScene(arrSceneName[nMode]);
    }

    public void BT_CONTINUE(int nMode)
    {
        nGameMode = nMode;
        bIsContinue = true;
        SceneManager.LoadScene(arrSceneName[nMode]);
    }
}
