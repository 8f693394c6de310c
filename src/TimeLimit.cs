/*
 * Runs one timed round of the same card-matching game through the GameEngine on this object. Start
 * deals or restores twelve cards. Each unpaused frame, Update counts fTimeLimit down, judges three
 * selected cards, and refills or redeals the table. The round ends when time runs out, or when the
 * deck is empty and no set remains. The delta timer since the last correct set drives speed
 * scoring, the hint button and the glow. Saves use TLN-suffixed keys, so this mode keeps a
 * continue slot separate from the untimed one; they are written on destroy or exit unless the
 * round finished.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TimeLimit : MonoBehaviour
{
    public GameObject pfCard;
    GameEngine cGameEngine;

    Text txtimespan;
    Text txScore;
    GameObject btHint;
    /// <summary>
    /// Set by Hint and cleared by the next correct set; it switches scoring to a flat 10 and turns
    /// on the glow in Update.
    /// </summary>
    bool bHint;
    /// <summary>
    /// Spawn point for new cards before they head to their GoalPos slot.
    /// </summary>
    GameObject goCardDummy;

    /// <summary>
    /// Seconds since the round began or since the last correct set, accumulated only while
    /// unpaused.
    /// </summary>
    float delta;

    public AudioSource Soundsource;

    public AudioClip ClickClipBingo;
    public AudioClip ClickClipWrong;

    /// <summary>
    /// Shuffled order of Lobby.arrClipBGM indices, stepped through by nCurBGM.
    /// </summary>
    int[] arrBGMOrder;
    int nCurBGM;
    /// <summary>
    /// Marks a finished round so OnDestroy leaves the cleared TLN save alone.
    /// </summary>
    bool m_bISFinish;

    /// <summary>
    /// Hint replaces this with a reference to the engine's array.
    /// </summary>
    int[] arrHintSetCardIndex = new int[3];

    // Start is called before the first frame update
    void Start()
    {
        // The Canvas must have txTime and txScore children; this mode has no remaining-card text.
        txtimespan = GameObject.Find("Canvas").transform.Find("txTime").GetComponent<Text>();
        txScore = GameObject.Find("Canvas").transform.Find("txScore").GetComponent<Text>();
        goCardDummy = GameObject.Find("set-card");

        btHint = GameObject.Find("btHint");
        btHint.SetActive(false);

        cGameEngine = GetComponent<GameEngine>();

        // Without a restorable save, shuffle and deal twelve cards to slots 0 to 11, mirroring
        // each in arrCurCardInfo.
        if (LoadSceneDate() == false)
        {
            cGameEngine.ShuffleCard();
            for (int i = 0; i < 12; i++)
            {
                GameObject go = Instantiate(pfCard);
                go.transform.position = goCardDummy.transform.position;
                go.GetComponent<Card>().m_cCardInfo = cGameEngine.GetNextCardInfo();
                go.GetComponent<Card>().GoalPos = Loading.dictData.CardPos[i];
                go.GetComponent<Card>().nPlaceIndex = i;
                cGameEngine.arrCurCardInfo[i] = new Dict.CardInfo(go.GetComponent<Card>().m_cCardInfo);
            }
        }
        ShuffleBGM();
    }

    // Update is called once per frame
    void Update()
    {
        // Escape opens the pause canvas, or closes it through BT_RESUME.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (cGameEngine.bISPaused == false)
            {
                cGameEngine.cvPaused.SetActive(true);
                cGameEngine.bISPaused = true;
            }
            else
            {
                BT_RESUME();
            }
        }

        // Returning here while paused also stops the countdown, because UIRefresh is not reached.
        if (cGameEngine.bISPaused)
        {
            Soundsource.Pause();
            return;
        }
        ContinuousPlay();
        // The hint button appears after 20 seconds without a correct set.
        if (delta >= 20.0f)
        {
            btHint.SetActive(true);
        }
        else
        {
            btHint.SetActive(false);
        }

        if (bHint == true)
        {
            // Glowing cards: one below 25 s, two from 25 s, three from 60 s.
            int nBlinkCount = 1;
            if (delta >= 60.0f)
            {
                nBlinkCount = 3;
            }
            else
            if (delta >= 25.0f)
            {
                nBlinkCount = 2;
            }

            GameObject[] goCard = GameObject.FindGameObjectsWithTag("Card");
            for (int i = 0; i < goCard.Length; i++)
            {
                for (int j = 0; j < nBlinkCount; j++)
                {
                    // Matches each card's slot against the engine's set indices, in the order Hint
                    // left them.
                    if (goCard[i].GetComponent<Card>().nPlaceIndex == cGameEngine.arrSetCardsIndex[j])
                    {
                        // A yellow glow whose alpha pulses with delta.
                        goCard[i].GetComponent<SpriteRenderer>().color = new Color(231 / 255.0f, 244 / 255.0f, 9 / 255.0f, Mathf.Abs(Mathf.Sin(delta * 2.0f)));
                        break;
                    }
                }
            }
        }

        UIRefresh();
        CheckJudgeSet();

        // Keeps asking the engine for a set while it reports none. A flagged bAdded redeals all
        // twelve slots, and an empty deck stops the loop.
        while (cGameEngine.arrSetCardsIndex[0] < 0)
        {
            bool bAdded = false;
            cGameEngine.calSetCard(ref bAdded);
            if (bAdded == true)
            {
                for (int i = 0; i < 12; i++)
                {
                    GameObject go = Instantiate(pfCard);
                    go.transform.position = goCardDummy.transform.position;
                    go.GetComponent<Card>().m_cCardInfo = cGameEngine.GetNextCardInfo();
                    go.GetComponent<Card>().GoalPos = Loading.dictData.CardPos[i];
                    go.GetComponent<Card>().nPlaceIndex = i;
                    cGameEngine.arrCurCardInfo[i] = new Dict.CardInfo(go.GetComponent<Card>().m_cCardInfo);
                }
            }
            if (cGameEngine.GetRemainCount() <= 0) break;
        }

        // A countdown at or below zero ends the round even with cards left. An empty deck with no
        // set ends it early.
        if (cGameEngine.fTimeLimit <= 0.0f || (cGameEngine.GetRemainCount() <= 0 && cGameEngine.arrSetCardsIndex[0] < 0))
        {
            //Timelimit Over
            PlayerPrefs.SetInt("LastScore", cGameEngine.nScore);
            // LastTime records a fixed 180.0 rather than a measured time.
            PlayerPrefs.SetFloat("LastTime", 180.0f);
            PlayerPrefs.SetInt("LastWrong", cGameEngine.nWrong);
            PlayerPrefs.SetInt("LastHints", cGameEngine.nHints);
            //삭제
            PlayerPrefs.SetInt("continueScoreTLN", -1);
            PlayerPrefs.Save();

            m_bISFinish = true;
            SceneManager.LoadScene("GameResult");
        }
    }

    /// <summary>
    /// Subtracts the frame time from the remaining limit and shows it as minutes:seconds. For 95.4
    /// s: m = 1, s = 35, text 1:35. A small negative value truncates to 0 and shows 0:00 on the
    /// frame the round ends.
    /// </summary>
    private void UIRefresh()
    {
        cGameEngine.fTimeLimit -= Time.deltaTime;
        int m = ((int)cGameEngine.fTimeLimit / 60);
        int s = ((int)cGameEngine.fTimeLimit - m * 60);
        txtimespan.text = string.Format("{0}:{1:00}", m, s);
        txScore.text = "" + cGameEngine.nScore;
    }

    /// <summary>
    /// Needs three selected cards. A correct set earns 100, 80, 50, 30, 20 or 10 for delta up to 5,
    /// 7, 10, 20, 30 s or more, or a flat 10 under a hint; for example delta 12 earns 30. A wrong
    /// set costs 10, never going below 0.
    /// </summary>
    private void CheckJudgeSet()
    {
        delta += Time.deltaTime;
        if (cGameEngine.GetSelectsCardCount() >= 3)
        {
            if (cGameEngine.CheckJudgeSet() == true)
            {
                if (bHint == true)
                {
                    cGameEngine.nScore += 10;
                }
                else
                {
                    if (delta <= 5.0f)
                    {
                        cGameEngine.nScore += 100;
                    }
                    else
                    if (delta <= 7.0f)
                    {
                        cGameEngine.nScore += 80;
                    }
                    else
                    if (delta <= 10.0f)
                    {
                        cGameEngine.nScore += 50;
                    }
                    else
                    if (delta <= 20.0f)
                    {
                        cGameEngine.nScore += 30;
                    }
                    else
                    if (delta <= 30.0f)
                    {
                        cGameEngine.nScore += 20;
                    }
                    else
                    {
                        cGameEngine.nScore += 10;
                    }
                }
                delta = 0;
                // Only while the deck has cards do the three emptied slots get new cards.
                if (cGameEngine.GetRemainCount() > 0)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        int nIndex = cGameEngine.arrSelectCardsIndex[i];

                        GameObject go = Instantiate(pfCard);
                        go.transform.position = goCardDummy.transform.position;
                        go.GetComponent<Card>().m_cCardInfo = cGameEngine.GetNextCardInfo();
                        go.GetComponent<Card>().GoalPos = Loading.dictData.CardPos[nIndex];
                        go.GetComponent<Card>().nPlaceIndex = nIndex;
                        cGameEngine.arrCurCardInfo[nIndex] = new Dict.CardInfo(go.GetComponent<Card>().m_cCardInfo);
                    }
                }
                bHint = false;
                Soundsource.PlayOneShot(ClickClipBingo);
            }
            else
            {
                Soundsource.PlayOneShot(ClickClipWrong);
                cGameEngine.nScore -= 10;
                if (cGameEngine.nScore <= 0) cGameEngine.nScore = 0;
            }
            // Clears the selection after a right or wrong judgement so the next three picks start
            // fresh.
            cGameEngine.InitSelectCard();
        }
    }

    public void BT_RESUME()
    {
        cGameEngine.cvPaused.SetActive(false);
        cGameEngine.bISPaused = false;
        Soundsource.Play();
    }

    public void BT_MAINMENU()
    {
        SceneManager.LoadScene("Lobby");
    }

    /// <summary>
    /// No-op in the editor. A build saves an unfinished round before killing the process, since
    /// OnDestroy will not run after that.
    /// </summary>
    public void BT_EXIT()
    {
        if (Application.isEditor == false)
        {
            if (m_bISFinish == false)
            {
                SaveSceneDate();
            }
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }

    /// <summary>
    /// One hint per set. The in-place swaps reorder the engine's arrSetCardsIndex, and nHints
    /// counts each use.
    /// </summary>
    public void Hint()
    {
        if (bHint == true)
        {
            return;
        }

        arrHintSetCardIndex = cGameEngine.arrSetCardsIndex;

        for (int i = 0; i < 3; i++)
        {
            int rand = Random.Range(0, 3);
            int tmp = arrHintSetCardIndex[i];

            arrHintSetCardIndex[i] = arrHintSetCardIndex[rand];
            arrHintSetCardIndex[rand] = tmp;
        }

        cGameEngine.nHints++;
        bHint = true;
    }


    /// <summary>
    /// Stores the remaining time, not elapsed time, along with the other round state, all under TLN
    /// keys.
    /// </summary>
    public void SaveSceneDate()
    {
        PlayerPrefs.SetInt("continueScoreTLN", cGameEngine.nScore);
        PlayerPrefs.SetFloat("continueTimeTLN", cGameEngine.fTimeLimit);
        PlayerPrefs.SetInt("continueWrongTLN", cGameEngine.nWrong);
        PlayerPrefs.SetInt("continueHintsTLN", cGameEngine.nHints);

        if (bHint == true)
        {
            PlayerPrefs.SetInt("continueIsbHintTLN", 1);
        }
        else
        {
            PlayerPrefs.SetInt("continueIsbHintTLN", 0);
        }

        PlayerPrefs.SetFloat("continueDeltaTLN", delta);
        PlayerPrefs.SetInt("continueCurIndexTLN", cGameEngine.GetCurIndex());
        PlayerPrefs.SetString("continueCurNumbersTLN", cGameEngine.GetCurCardNumber());
        PlayerPrefs.SetString("continueRemainOrderTLN", cGameEngine.GetRemainOrder());

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Gives up, so a fresh round is dealt, unless the lobby asked to continue and continueScoreTLN
    /// exists and is non-negative. It then restores the countdown, counters, hint state, delta and
    /// deck, and places twelve cards directly in their slots.
    /// </summary>
    public bool LoadSceneDate()
    {
        if (Lobby.bIsContinue == false)
        {
            return false;
        }
        int nScore = -1;

        if (PlayerPrefs.HasKey("continueScoreTLN"))
        {
            nScore = PlayerPrefs.GetInt("continueScoreTLN");
        }
        if (nScore < 0)
        {
            return false;
        }

        cGameEngine.nScore = nScore;
        cGameEngine.fTimeLimit = PlayerPrefs.GetFloat("continueTimeTLN");
        cGameEngine.nWrong = PlayerPrefs.GetInt("continueWrongTLN");
        cGameEngine.nHints = PlayerPrefs.GetInt("continueHintsTLN");
        int nbHint = PlayerPrefs.GetInt("continueIsbHintTLN");
        if (nbHint == 0)
        {
            bHint = false;
        }
        else
        {
            bHint = true;
        }

        delta = PlayerPrefs.GetFloat("continueDeltaTLN");
        int nCurIndex = PlayerPrefs.GetInt("continueCurIndexTLN");

        cGameEngine.SetCurIndex(nCurIndex);

        string sRemainOrder = PlayerPrefs.GetString("continueRemainOrderTLN");
        cGameEngine.SetRemainOrder(sRemainOrder);

        string sCardNumbers = PlayerPrefs.GetString("continueCurNumbersTLN");
        string[] arrCardNumbers = sCardNumbers.Split(',');
        for (int i = 0; i < 12; i++)
        {
            GameObject go = Instantiate(pfCard);
            go.transform.position = Loading.dictData.CardPos[i];
            go.GetComponent<Card>().m_cCardInfo = cGameEngine.GetCardInfo(System.Convert.ToInt32(arrCardNumbers[i]));
            go.GetComponent<Card>().GoalPos = Loading.dictData.CardPos[i];
            go.GetComponent<Card>().nPlaceIndex = i;
            cGameEngine.arrCurCardInfo[i] = new Dict.CardInfo(go.GetComponent<Card>().m_cCardInfo);
        }

        return true;
    }

    /// <summary>
    /// Shuffles clip indices so each position is swapped with a random later or equal one.
    /// </summary>
    private void ShuffleBGM()
    {
        arrBGMOrder = new int[Lobby.arrClipBGM.Length];
        nCurBGM = 0;
        for (int i = 0; i < arrBGMOrder.Length; i++)
        {
            arrBGMOrder[i] = i;
        }

        for (int i = 0; i < arrBGMOrder.Length; i++)
        {
            int rand = Random.Range(0, arrBGMOrder.Length - i) + i;
            int tmp = arrBGMOrder[i];
            arrBGMOrder[i] = arrBGMOrder[rand];
            arrBGMOrder[rand] = tmp;
        }
    }

    /// <summary>
    /// Advances to the next shuffled clip only after the current one stops, wrapping at the end. It
    /// returns early if there are no clips.
    /// </summary>
    private void ContinuousPlay()
    {
        if (Lobby.arrClipBGM.Length <= 0)
        {
            return;
        }
        if (arrBGMOrder.Length <= 0)
        {
            return;
        }
        if (Soundsource.isPlaying)
        {
            return;
        }
        nCurBGM++;
        if (nCurBGM >= arrBGMOrder.Length)
        {
            nCurBGM = 0;
        }

        Soundsource.clip = Lobby.arrClipBGM[arrBGMOrder[nCurBGM]];
        Soundsource.Play();
    }

    /// <summary>
    /// Shows the how-to canvas and pauses, which also stops the countdown.
    /// </summary>
    public void BT_HOWTO()
    {
        cGameEngine.cvHowto.SetActive(true);
        cGameEngine.bISPaused = true;
    }

    /// <summary>
    /// Hides the how-to canvas, unpauses and restarts the music.
    /// </summary>
    public void BT_HOWTOEXIT()
    {
        cGameEngine.cvHowto.SetActive(false);
        cGameEngine.bISPaused = false;
        Soundsource.Play();
    }

    /// <summary>
    /// Saves the timed round on teardown unless it already finished.
    /// </summary>
    private void OnDestroy()
    {
        if (m_bISFinish == false)
        {
            SaveSceneDate();
        }
    }
}
