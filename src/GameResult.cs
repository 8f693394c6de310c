/*
 * Shows the outcome of the last game and records it. Start reads the LastScore, LastTime,
 * LastWrong and LastHints keys written by the game scene, with each defaulting to 0, fills the
 * panel texts and then stores the run in PlayerPrefs. RecordProcessing keeps one best record per
 * game mode and a rolling list of the five latest runs. The buttons replay the mode held in
 * Lobby.nGameMode, return to the lobby or end the process. An event-args type carrying an ad load
 * error message is declared alongside.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameResult : MonoBehaviour
{

    public AudioSource source;
    public AudioClip ClickClip;

    private Text txtimespan;
    private Text txScore;
    private Text txWrong;
    private Text txHints;

    /// <summary>
    /// These are cached in Start for RecordProcessing, which builds the saved record from them.
    /// </summary>
    int nCurScore;
    float fCurTime;

    void Start()
    {
        txtimespan = GameObject.Find("Panel").transform.Find("txTime").GetComponent<Text>();
        txScore = GameObject.Find("Panel").transform.Find("txScore").GetComponent<Text>();
        txWrong = GameObject.Find("Panel").transform.Find("txWrong").GetComponent<Text>();
        txHints = GameObject.Find("Panel").transform.Find("txHints").GetComponent<Text>();

        nCurScore = PlayerPrefs.GetInt("LastScore", 0);
        fCurTime = PlayerPrefs.GetFloat("LastTime", 0);
        txWrong.text = PlayerPrefs.GetInt("LastWrong", 0).ToString();
        txHints.text = PlayerPrefs.GetInt("LastHints", 0).ToString();

        txScore.text = nCurScore.ToString();

        // This uses the same minutes:seconds format as the game timer, so 75.4 seconds shows as
        // 1:15.
        int nmin = (int)fCurTime / 60;
        int nsec = (int)(fCurTime - (nmin * 60));
        string strText = string.Format("{0}:{1:00}", nmin, nsec);
        txtimespan.text = strText;

        //로컬에 기록을 저장
        RecordProcessing();
    }

    void Update()
    {

    }

    public void BT_REPLAY()
    {
        source.PlayOneShot(ClickClip);
        // Each of the four modes reloads its own scene, and any other value leaves the result
        // scene open.
        switch (Lobby.nGameMode)
        {
            case 0:
                SceneManager.LoadScene("Game");
                break;
            case 1:
                SceneManager.LoadScene("GameEasy");
                break;
            case 2:
                SceneManager.LoadScene("TimeLimit");
                break;
            case 3:
                SceneManager.LoadScene("TimeLimitEasy");
                break;
        }
    }

    public void BT_MAINMENU()
    {
        source.PlayOneShot(ClickClip);
        SceneManager.LoadScene("Lobby");

    }

    public void BT_EXIT()
    {
        source.PlayOneShot(ClickClip);
        if ( !Application.isEditor)
        {
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }

    #region 여기서 부터 기록계산 부분

    /// <summary>
    /// 로컬에 기록을 보관하는 처리
    /// </summary>
    private void RecordProcessing()
    {
        string strAria = string.Empty;
        switch (Lobby.nGameMode)
        {
            case 0:
                strAria = "Normal";
                break;
            case 1:
                strAria = "Easy";
                break;
            case 2:
                strAria = "TL-Normal";
                break;
            case 3:
                strAria = "TL-Easy";
                break;
        }

        // A record holds the mode name, score, time in seconds and the current date and hour,
        // separated by commas. A mode outside 0 to 3 leaves the name empty.
        string strRecord =strAria + "," + nCurScore.ToString() + "," + fCurTime.ToString() + "," + string.Format("{0:yy/MM/dd HH}", DateTime.Now);

        //최고 점수를 갱신하고 있는지 확인
        string strHigh = string.Empty;
        int nHigh = 0;
        // High-score keys are numbered by mode plus one, so Easy mode (1) uses high2. The stored
        // score is field 1 of the record.
        if (PlayerPrefs.HasKey("high" + (Lobby.nGameMode + 1).ToString()))
        {
            //대상지역에 값이 있는 경우에만
            strHigh = PlayerPrefs.GetString("high" + (Lobby.nGameMode + 1).ToString());
            nHigh = System.Convert.ToInt32(strHigh.Split(',')[1]);
        }

        // With no stored record nHigh is 0, so any score of 0 or more becomes the best, and ties
        // replace the older record.
        if (nCurScore >= nHigh)
        {
            //최고점수를 갱신
            PlayerPrefs.SetString("high" + (Lobby.nGameMode + 1).ToString(), strRecord);
        }

        //최신기록을 유지한다.
        if (!PlayerPrefs.HasKey("lastest1"))
        {
            // The first five runs fill lastest1 to lastest5 in turn.
            PlayerPrefs.SetString("lastest1", strRecord);
        }
        else
        if (!PlayerPrefs.HasKey("lastest2"))
        {
            PlayerPrefs.SetString("lastest2", strRecord);
        }
        else
        if (!PlayerPrefs.HasKey("lastest3"))
        {
            PlayerPrefs.SetString("lastest3", strRecord);
        }
        else
        if (!PlayerPrefs.HasKey("lastest4"))
        {
            PlayerPrefs.SetString("lastest4", strRecord);
        }
        else
        if (!PlayerPrefs.HasKey("lastest5"))
        {
            PlayerPrefs.SetString("lastest5", strRecord);
        }
        else
        {
            // Once all five exist, every entry moves down one slot, the old lastest1 record is
            // dropped, and the new run goes into lastest5.
            string strLast1 = string.Empty;
            string strLast2 = PlayerPrefs.GetString("lastest2");
            string strLast3 = PlayerPrefs.GetString("lastest3");
            string strLast4 = PlayerPrefs.GetString("lastest4");
            string strLast5 = PlayerPrefs.GetString("lastest5");
            
            strLast1 = strLast2;
            strLast2 = strLast3;
            strLast3 = strLast4;
            strLast4 = strLast5;
            strLast5 = strRecord;

            PlayerPrefs.SetString("lastest1", strLast1);
            PlayerPrefs.SetString("lastest2", strLast2);
            PlayerPrefs.SetString("lastest3", strLast3);
            PlayerPrefs.SetString("lastest4", strLast4);
            PlayerPrefs.SetString("lastest5", strLast5);

        }

        // Save writes the updated records to storage now rather than waiting for the application
        // to quit.
        PlayerPrefs.Save();
    }
    #endregion
}

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event args passed to the OnAdFailedToLoad event.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the load error message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }
    }
}
