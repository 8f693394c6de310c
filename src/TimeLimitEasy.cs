/*
 * Runs one timed easy-mode round of a card-matching game in which the player picks three cards
 * that the engine judges as a set. Start either restores a saved round or deals nine fresh cards;
 * after that, each unpaused Update advances the music, the timer, the hint highlighting, the
 * judging of the current selection and the redeal of the board, then ends the round when time runs
 * out or no cards and no set remain. The round's state lives in the shared GameEngine component,
 * while this class keeps the per-set timer and hint flag. Unfinished rounds are written to
 * PlayerPrefs on exit or destroy so LoadSceneDate can resume them.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TimeLimitEasy : MonoBehaviour
{
    public GameObject pfCard;
    GameEngine cGameEngine;
    Text txtimespan;
    Text txScore;
    GameObject btHint;
    bool bHint = false;
    GameObject goCardDummy;
    /// <summary>
    /// Seconds since the last correct set, reset to zero on each one; it grows only in
    /// CheckJudgeSet, so it stops while paused, and it sets the hint button, the hint count and the
    /// score tier.
    /// </summary>
    float delta;
    int[] arrHintSetCardIndex = new int[3];
    public AudioSource Soundsource;
   
    int[] arrBGMOrder;
    int nCurBGM;
    public AudioClip ClickClipBingo;
    public AudioClip ClickClipWrong;
    bool m_bISFinish = false;

    void Start()
    {
        txtimespan = GameObject.Find("Canvas").transform.Find("txTime").GetComponent<Text>();
        txScore = GameObject.Find("Canvas").transform.Find("txScore").GetComponent<Text>();
        goCardDummy = GameObject.Find("set-card");
        btHint = GameObject.Find("btHint");
        btHint.SetActive(false);

        cGameEngine = GetComponent<GameEngine>();
        // Cards are dealt only when no saved round is restored; new cards start at the dummy's
        // position and take GoalPos as the slot they belong in.
        if (!LoadSceneDate())
        {
            cGameEngine.ShuffleCardEasy();
            for (int i = 0; i < 9; ++i)
            {
                GameObject goCard = Instantiate(pfCard);
                goCard.transform.position = goCardDummy.transform.position;

                goCard.GetComponent<Card>().m_cCardInfo = cGameEngine.GetNextCardInfoEasy();
                goCard.GetComponent<Card>().GoalPos = Loading.dictData.CardPosEasy[i];
                goCard.GetComponent<Card>().nPlaceIndex = i;

                cGameEngine.arrCurCardInfo[i] = new Dict.CardInfo(goCard.GetComponent<Card>().m_cCardInfo);
            }
        }
        ShuffleBGM();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!cGameEngine.bISPaused)
            {
                cGameEngine.cvPaused.SetActive(true);
                cGameEngine.bISPaused = true;
            }
            else
            {
                BT_RESUME();
            }
        }
        // Returning here skips UIRefresh and CheckJudgeSet, so neither the time limit nor delta
        // advances while the pause or how-to canvas is open.
        if (cGameEngine.bISPaused)
        {
            Soundsource.Pause();
            return;
        }
        ContinuousPlay();

        if (delta >= 20.0f)
        {
            btHint.SetActive(true);
        }
        else
        {
            btHint.SetActive(false);
        }

        // The hint reveals more of the set as the wait grows: 1 card below 25 s, 2 from 25 s, 3
        // from 60 s, shown in yellow with alpha |sin(2·delta)|, so it pulses roughly every 1.6 s.
        if (bHint)
        {
            int nShowcount = 1;
            if (delta >= 60.0f)
                nShowcount = 3;
            else if (delta >= 25.0f)
                nShowcount = 2;

            GameObject[] goCards = GameObject.FindGameObjectsWithTag("Card");
            for (int i = 0; i < goCards.Length; ++i)
            {
                for (int j = 0; j < nShowcount; ++j)
                {
                    if (goCards[i].GetComponent<Card>().nPlaceIndex == cGameEngine.arrSetCardsIndex[j])
                    {
                        goCards[i].GetComponent<SpriteRenderer>().color = new Color(231.0f / 255.0f, 244.0f / 255.0f, 9.0f / 255.0f, Mathf.Abs(Mathf.Sin(delta * 2.0f)));
                        break;
                    }
                }
            }
        }

        UIRefresh();

        CheckJudgeSet();

        // A negative first set index is treated as no set on the board; calSetCard is called until
        // one is found or the remaining count reaches zero, and each time it reports bAdded all
        // nine slots get new cards.
        while (cGameEngine.arrSetCardsIndex[0] < 0)
        {
            bool bAdded = false;
            cGameEngine.calSetCard(ref bAdded);
            if (bAdded)
            {
                for (int i = 0; i < 9; ++i)
                {
                    GameObject goCard = Instantiate(pfCard);
                    goCard.transform.position = goCardDummy.transform.position;

                    goCard.GetComponent<Card>().m_cCardInfo = cGameEngine.GetNextCardInfoEasy();
                    goCard.GetComponent<Card>().GoalPos = Loading.dictData.CardPosEasy[i];
                    goCard.GetComponent<Card>().nPlaceIndex = i;

                    cGameEngine.arrCurCardInfo[i] = new Dict.CardInfo(goCard.GetComponent<Card>().m_cCardInfo);
                }
            }

            if (cGameEngine.GetRemainCount() <= 0)
                break;
        }

        // The round ends on timeout, or when the remaining count is zero and the board holds no
        // set.
        if (cGameEngine.fTimeLimitEasy <= 0.0f || (cGameEngine.GetRemainCount() <= 0 && cGameEngine.arrSetCardsIndex[0] < 0))
        {
            PlayerPrefs.SetInt("LastScore", cGameEngine.nScore);
            PlayerPrefs.SetFloat("LastTime", 90f);
            PlayerPrefs.SetInt("LastWrong", cGameEngine.nWrong);
            PlayerPrefs.SetInt("LastHints", cGameEngine.nHints);

            // Storing -1 makes LoadSceneDate refuse to resume this finished round.
            PlayerPrefs.SetInt("continueScoreTLE", -1);
            PlayerPrefs.Save();

            // Setting this before the scene change stops OnDestroy from saving the finished round
            // as resumable.
            m_bISFinish = true;
            SceneManager.LoadScene("GameResult");
        }
    }

    void UIRefresh()
    {
        cGameEngine.fTimeLimitEasy -= Time.deltaTime;
        // The cast applies before the division, so 75.4 s gives nmin = 75 / 60 = 1 and nsec =
        // (int)(75.4 − 60) = 15, shown as "1:15".
        int nmin = (int)cGameEngine.fTimeLimitEasy / 60;
        int nsec = (int)(cGameEngine.fTimeLimitEasy - nmin * 60);
        txtimespan.text = string.Format("{0}:{1:00}", nmin, nsec);
        txScore.text = cGameEngine.nScore.ToString();
    }

    void CheckJudgeSet()
    {
        delta += Time.deltaTime;
        // Judging waits until three cards are selected; the selection is cleared afterwards in
        // either case.
        if (cGameEngine.GetSelectsCardCount() >= 3)
        {
            if (cGameEngine.CheckJudgeSet())
            {
                // A set found with the hint active always scores 10; otherwise a faster find
                // scores more, e.g. delta 6.2 s falls in the ≤ 7 s tier for 80 points.
                if (bHint)
                {
                    cGameEngine.nScore += 10;
                }
                else
                {
                    if (delta <= 5.0f)
                        cGameEngine.nScore += 100;
                    else if (delta <= 7.0f)
                        cGameEngine.nScore += 80;
                    else if (delta <= 10.0f)
                        cGameEngine.nScore += 50;
                    else if (delta <= 20.0f)
                        cGameEngine.nScore += 30;
                    else if (delta <= 30.0f)
                        cGameEngine.nScore += 20;
                    else
                        cGameEngine.nScore += 10;
                }
                delta = 0.0f;

                if (cGameEngine.GetRemainCount() > 0)
                {
                    // Only the three matched slots are refilled, using the selected place indices
                    // so each new card goes where a matched one was.
                    for (int i = 0; i < 3; ++i)
                    {
                        int nSelectIndex = cGameEngine.arrSelectCardsIndex[i];
                        GameObject goCard = Instantiate(pfCard);
                        goCard.transform.position = goCardDummy.transform.position;

                        goCard.GetComponent<Card>().m_cCardInfo = cGameEngine.GetNextCardInfoEasy();
                        goCard.GetComponent<Card>().GoalPos = Loading.dictData.CardPosEasy[nSelectIndex];
                        goCard.GetComponent<Card>().nPlaceIndex = nSelectIndex;

                        cGameEngine.arrCurCardInfo[nSelectIndex] = new Dict.CardInfo(goCard.GetComponent<Card>().m_cCardInfo);
                    }
                }
                bHint = false;

                Soundsource.PlayOneShot(ClickClipBingo);
            }
            else
            {
                Soundsource.PlayOneShot(ClickClipWrong);

                // A wrong pick costs 10 points, but the score is clamped so it never goes below
                // zero.
                cGameEngine.nScore -= 10;
                if (cGameEngine.nScore <= 0)
                    cGameEngine.nScore = 0;
            }

            cGameEngine.InitSelectCard();
        }
    }

    public void BT_RESUME()
    {
        cGameEngine.cvPaused.SetActive(false);
        cGameEngine.bISPaused = false;
        Soundsource.Play();
    }

    /// <summary>
    /// Loading the lobby destroys this object, so OnDestroy saves an unfinished round.
    /// </summary>
    public void BT_MAINMENU()
    {
        SceneManager.LoadScene("Lobby");
    }

    public void BT_EXIT()
    {
        // Kill ends the process at once, so the save must happen here first; in the editor the
        // button does nothing.
        if (!Application.isEditor)
        {
            if (!m_bISFinish)
            {
                SaveSceneDate();
            }
            Process.GetCurrentProcess().Kill();
        }
    }

    public void Hint()
    {
        if (bHint)
            return;

        // The assignment shares the engine's array, so the swaps below reorder
        // cGameEngine.arrSetCardsIndex itself, which decides which set cards Update reveals first;
        // Random.Range(0, 3) on ints yields 0, 1 or 2.
        arrHintSetCardIndex = cGameEngine.arrSetCardsIndex;
        for (int i = 0; i < 3; ++i)
        {
            // picking a random index to swap with
            int j = UnityEngine.Random.Range(0, 3);

            // swap the items at i and j
            int temp = arrHintSetCardIndex[i];
            arrHintSetCardIndex[i] = arrHintSetCardIndex[j];
            arrHintSetCardIndex[j] = temp;
        }
        cGameEngine.nHints++;
        bHint = true;
    }

    /// <summary>
    /// Keys end in TLE to keep this mode's saved round apart from others; the hint flag is stored
    /// as 0 or 1 because PlayerPrefs has no bool type.
    /// </summary>
    public void SaveSceneDate()
    {
        PlayerPrefs.SetInt("continueScoreTLE", cGameEngine.nScore);
        PlayerPrefs.SetFloat("continueTimeTLE", cGameEngine.fTimeLimitEasy);
        PlayerPrefs.SetInt("continueWrongTLE", cGameEngine.nWrong);
        PlayerPrefs.SetInt("continueHintsTLE", cGameEngine.nHints);
        if (bHint == false)
            PlayerPrefs.SetInt("continueIsbHintTLE", 0);
        else
            PlayerPrefs.SetInt("continueIsbHintTLE", 1);
        PlayerPrefs.SetFloat("continueDeltaTLE", delta);

        PlayerPrefs.SetInt("continueCurIndexTLE", cGameEngine.GetCurIndex());
        PlayerPrefs.SetString("continueCurNumbersTLE", cGameEngine.GetCurCardNumber());
        PlayerPrefs.SetString("continueRemainOrderTLE", cGameEngine.GetRemainOrder());

        PlayerPrefs.Save();
    }

    public bool LoadSceneDate()
    {
        // A resume needs both the lobby's continue flag and a saved score of zero or more; a
        // missing key leaves nScore at -1 and so also returns false.
        if (!Lobby.bIsContinue)
            return false;

        int nScore = -1;
        if (PlayerPrefs.HasKey("continueScoreTLE"))
        {
            nScore = PlayerPrefs.GetInt("continueScoreTLE");
        }
        if (nScore < 0)
            return false;

        cGameEngine.nScore = nScore;
        cGameEngine.fTimeLimitEasy = PlayerPrefs.GetFloat("continueTimeTLE");
        cGameEngine.nWrong = PlayerPrefs.GetInt("continueWrongTLE");
        cGameEngine.nHints = PlayerPrefs.GetInt("continueHintsTLE");
        int nBoHint = PlayerPrefs.GetInt("continueIsbHintTLE");
        if (nBoHint == 0)
            bHint = false;
        else
            bHint = true;
        delta = PlayerPrefs.GetFloat("continueDeltaTLE");

        // The draw index and remaining order are restored before the cards are rebuilt from the
        // comma-separated number list, whose first nine entries fill slots 0 to 8.
        int nCurIndex = PlayerPrefs.GetInt("continueCurIndexTLE");
        cGameEngine.SetCurIndex(nCurIndex);
        string strRemainOrder = PlayerPrefs.GetString("continueRemainOrderTLE");
        cGameEngine.SetRemainOrder(strRemainOrder);

        string strCardNumber = PlayerPrefs.GetString("continueCurNumbersTLE");
        string[] strNumbers = strCardNumber.Split(',');
        for (int i = 0; i < 9; ++i)
        {
            GameObject goCard = Instantiate(pfCard);
            // Restored cards start on their slot instead of at the dummy position.
            goCard.transform.position = Loading.dictData.CardPosEasy[i];

            goCard.GetComponent<Card>().m_cCardInfo = cGameEngine.GetCardInfo(Convert.ToInt32(strNumbers[i]));
            goCard.GetComponent<Card>().GoalPos = Loading.dictData.CardPosEasy[i];
            goCard.GetComponent<Card>().nPlaceIndex = i;

            cGameEngine.arrCurCardInfo[i] = new Dict.CardInfo(goCard.GetComponent<Card>().m_cCardInfo);
        }

        return true;
    }

    private void ShuffleBGM()
    {
        arrBGMOrder = new int[Lobby.arrClipBGM.Length];
        nCurBGM = 0;
        for (int i = 0; i < arrBGMOrder.Length; ++i)
        {
            arrBGMOrder[i] = i;
        }

        // Each step swaps position i with a random k from i to the last index, e.g. for three
        // tracks k is in [0,2], then [1,2], then 2.
        for (int i = 0; i < arrBGMOrder.Length; ++i)
        {
            int k = UnityEngine.Random.Range(0, arrBGMOrder.Length - i) + i;
            int temp = arrBGMOrder[i];
            arrBGMOrder[i] = arrBGMOrder[k];
            arrBGMOrder[k] = temp;
        }
    }

    private void ContinuousPlay()
    {
        if (Lobby.arrClipBGM.Length <= 0)
            return;
        if (arrBGMOrder.Length <= 0)
            return;
        if (Soundsource.isPlaying)
            return;

        // The index advances before playing, so with more than one track the first clip played is
        // arrBGMOrder[1]; with one track it wraps back to 0.
        nCurBGM++;
        if (nCurBGM >= arrBGMOrder.Length)
        {
            nCurBGM = 0;
        }
        Soundsource.clip = Lobby.arrClipBGM[arrBGMOrder[nCurBGM]];
        Soundsource.Play();
    }

    public void BT_HOWTO()
    {
        cGameEngine.cvHowto.SetActive(true);
        // The how-to screen reuses the pause flag, so Update pauses the music and freezes the
        // timer until BT_HOWTOEXIT.
        cGameEngine.bISPaused = true;
    }

    public void BT_HOWTOEXIT()
    {
        cGameEngine.cvHowto.SetActive(false);
        cGameEngine.bISPaused = false;
        Soundsource.Play();
    }

    private void OnDestroy()
    {
        // Any unfinished round is saved when the scene unloads, so it can be resumed later.
        if (!m_bISFinish)
        {
            SaveSceneDate();
        }
    }
}
