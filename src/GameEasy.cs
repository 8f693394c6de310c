/*
 * Runs the nine-card easy mode of a set-finding card game. Each unpaused frame it advances the
 * clock, judges three selected cards through the GameEngine on the same object, deals replacement
 * cards from the engine's shuffled deck, and keeps asking the engine for a valid set, redealing
 * the whole table when there is none. Card objects are created from pfCard and mirrored into the
 * engine's arrCurCardInfo, which the engine's set search and duplicate check read. An unfinished
 * game is saved to PlayerPrefs on exit or scene change and restored in Start. A finished game
 * writes result keys and loads the result scene, and background music plays from a shuffled track
 * order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameEasy : MonoBehaviour
{
    public GameObject pfCard = null;

    private GameEngine cGameEngine;

    private Text txtimespan;
    private Text txScore;
    private Text txRemainCard;

    /// <summary>
    /// Hint assigns the engine's arrSetCardsIndex here by reference, so after that this field and
    /// the engine's array are the same object.
    /// </summary>
    int[] arrHintSetCardIndex = new int[3];

    private GameObject btHint;
    /// <summary>
    /// True while the hint glow is shown. It is cleared when a set is scored, and a set scored
    /// during a hint earns only 10 points.
    /// </summary>
    private bool bHint = false;
    /// <summary>
    /// Seconds since the last scored set, counted only on unpaused frames. It drives hint
    /// availability, hint strength and the score tier.
    /// </summary>
    private float delta = 0.0f;
    private GameObject goCardDummy;

    public AudioSource Soundsource;
    //셔플할 BGM순서
    private int[] arrBGMOrder;
    //현재 곡
    private int nCurBGM;
    //사운드
    public AudioClip ClickClipBingo, ClickClipWrong;
    // 이 처리방식이 리트라이할 경우에 발생문제가 있다는 것을 인식하고 있습니다.
    // 우선은 재시작 방식을 간단하게하기위해 이런 처리방식을 부탁드립니다.
    // 이 처리방식은 리트라이 이외의 상황에서도 언젠가는 필요하게 됩니다.
    private bool m_bISFinish = false;

    void Start()
    {
        txtimespan = GameObject.Find("Canvas").transform.Find("txTime").GetComponent<Text>();
        txScore = GameObject.Find("Canvas").transform.Find("txScore").GetComponent<Text>();
        txRemainCard = GameObject.Find("Canvas").transform.Find("txRemainCard").GetComponent<Text>();
        goCardDummy = GameObject.Find("set-card");

        btHint = GameObject.Find("btHint");
        btHint.SetActive(false);

        cGameEngine = GetComponent<GameEngine>();

        // A restored game already has its nine cards, so only a fresh game shuffles and deals.
        if (!LoadSceneDate())
        {
            // 카드를 섞는다
            cGameEngine.ShuffleCardEasy();

            // 9 장을 뽑아서 배치
            for (int i = 0; i < 9; ++i)
            {
                GameObject goCard = Instantiate(pfCard);
                goCard.transform.position = goCardDummy.transform.position;
                goCard.GetComponent<Card>().m_cCardInfo = cGameEngine.GetNextCardInfoEasy();
                goCard.GetComponent<Card>().GoalPos = Loading.dictData.CardPosEasy[i];
                goCard.GetComponent<Card>().nPlaceIndex = i;
                // Each slot is filled before the next draw because GetNextCardInfoEasy checks
                // arrCurCardInfo to avoid dealing a card that is already on the table.
                cGameEngine.arrCurCardInfo[i] = new Dict.CardInfo(goCard.GetComponent<Card>().m_cCardInfo);
            }
        }
        // ShuffleBGM must run before the first Update, which calls ContinuousPlay and reads
        // arrBGMOrder.
        ShuffleBGM();
    }

    private void Update()
    {
        // 스마트폰 백버튼 입력
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The back key toggles between opening the pause panel and resuming.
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

        // While paused, returning here freezes the clock, delta, judging and dealing. Pause is
        // repeated every frame, and BT_RESUME restarts the music with Play.
        if (cGameEngine.bISPaused)
        {
            Soundsource.Pause();
            return;
        }
        ContinuousPlay();

        // 어느 정도 일정 시간이 지났다면 힌트 키 활성화
        if (delta >= 20.0f)
        {
            btHint.SetActive(true);
        }
        else
        {
            btHint.SetActive(false);
        }

        // 힌트 전시중이라면...
        // 만족조건이 되는 카드를 하나 번쩍인다.
        if (bHint)
        {
            int nShowcount = 1;
            // Hint strength grows with time since the last set. At delta 30 the first two entries
            // of arrSetCardsIndex glow, and at 60 or more all three do. Hint reordered that array,
            // so which card glows first is random.
            if (delta >= 60.0f)
            {
                nShowcount = 3;
            }
            else if (delta >= 25.0f)
            {
                nShowcount = 2;
            }

            GameObject[] arrGO = GameObject.FindGameObjectsWithTag("Card");

            for (int i = 0; i < arrGO.Length; ++i)
            {
                for (int j = 0; j < nShowcount; ++j)
                {
                    if (arrGO[i].GetComponent<Card>().nPlaceIndex == cGameEngine.arrSetCardsIndex[j])
                    {
                        // Alpha follows |sin(2·delta)|, pulsing from 0 to 1 and back every π/2,
                        // about 1.57 seconds.
                        arrGO[i].GetComponent<SpriteRenderer>().color = new Color(231.0f / 255.0f, 244.0f / 255.0f, 9.0f / 255.0f, Mathf.Abs(Mathf.Sin(2.0f * delta)));
                        break;
                    }
                }
            }
        }

        UIRefresh();

        // This must run before the set search below, because a scored set clears the engine's
        // arrSetCardsIndex, which makes the loop search again.
        CheckJudgeSet();

        // SET가 없는경우에 카드를 추가로 배치해 SET가 배치되게 하는 처리
        while (cGameEngine.arrSetCardsIndex[0] < 0)
        {
            bool bRenew = false; // 20201203 수정
            cGameEngine.calSetCard(ref bRenew);

            if (bRenew) // 20201203 수정
            {
                // 9 장을 뽑아서 배치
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
            {
                break;
            }
        }

        // 아직 남아있는 카드가 없다.
        // 게임 종료 처리
        if (cGameEngine.GetRemainCount() <= 0 && cGameEngine.arrSetCardsIndex[0] < 0)
        {
            PlayerPrefs.SetInt("LastScore", cGameEngine.nScore);
            PlayerPrefs.SetFloat("LastTime", cGameEngine.fTimeSpan);
            PlayerPrefs.SetInt("LastWrong", cGameEngine.nWrong);
            PlayerPrefs.SetInt("LastHints", cGameEngine.nHints);

            // -1 marks that there is no game to continue, since LoadSceneDate refuses negative
            // scores.
            PlayerPrefs.SetInt("continueScoreEasy", -1);
            PlayerPrefs.Save();

            // 정상진행했을 경우에만 체크가 들어간다.
            m_bISFinish = true;
            SceneManager.LoadScene("GameResult");
        }
    }

    private void UIRefresh()
    {
        // Example: 125.7 seconds gives nmin 2 and nsec 5, shown as 2:05.
        cGameEngine.fTimeSpan += Time.deltaTime;
        // 소요된 시간 표시.

        int nmin = (int)cGameEngine.fTimeSpan / 60;
        int nsec = (int)(cGameEngine.fTimeSpan - (nmin * 60));
        string strText = string.Format("{0}:{1:00}", nmin, nsec);
        txtimespan.text = strText;

        // 점수를 반영
        txScore.text = cGameEngine.nScore.ToString();

        // 남은카드 수를 표시한다.
        txRemainCard.text = cGameEngine.GetRemainCount().ToString();
    }

    private void CheckJudgeSet()
    {
        // delta grows here rather than at the top of Update, so it counts only unpaused frames.
        delta += Time.deltaTime;
        // 선택된 카드가 확인
        if (cGameEngine.GetSelectsCardCount() >= 3)
        {
            // 선택된 카드가 3 개기 때문에 판단을 실시
            if (cGameEngine.CheckJudgeSet())
            {
                // 점수 추가
                if (bHint)
                {
                    cGameEngine.nScore += 10;
                }
                else
                {
                    // Faster sets score more. A delta of 6.2 falls in the 7-second tier for 80
                    // points.
                    if (delta <= 5.0f)
                    {
                        cGameEngine.nScore += 100;
                    }
                    else if (delta <= 7.0f)
                    {
                        cGameEngine.nScore += 80;
                    }
                    else if (delta <= 10.0f)
                    {
                        cGameEngine.nScore += 50;
                    }
                    else if (delta <= 20.0f)
                    {
                        cGameEngine.nScore += 30;
                    }
                    else if (delta <= 30.0f)
                    {
                        cGameEngine.nScore += 20;
                    }
                    else
                    {
                        cGameEngine.nScore += 10;
                    }
                }

                delta = 0.0f;

                // The selected slots are refilled from the engine's deck. With an empty deck they
                // stay marked -1, and the set search skips such slots.
                if (cGameEngine.GetRemainCount() > 0)
                {
                    // 셋트가 만족되었기 때문에 설정된 셋트에 해당하는 카드를 섞어 놓는다.
                    for (int i = 0; i < 3; ++i)
                    {
                        // arrSelectCardsIndex holds table slots, so it has to be read here before
                        // InitSelectCard clears it below.
                        int nPlaceIndex = cGameEngine.arrSelectCardsIndex[i];

                        GameObject goCard = Instantiate(pfCard);
                        goCard.transform.position = goCardDummy.transform.position;
                        goCard.GetComponent<Card>().m_cCardInfo = cGameEngine.GetNextCardInfoEasy();
                        goCard.GetComponent<Card>().GoalPos = Loading.dictData.CardPosEasy[nPlaceIndex];
                        goCard.GetComponent<Card>().nPlaceIndex = nPlaceIndex;
                        cGameEngine.arrCurCardInfo[nPlaceIndex] = new Dict.CardInfo(goCard.GetComponent<Card>().m_cCardInfo);
                    }
                }

                bHint = false;

                // 사운드 처리
                Soundsource.PlayOneShot(ClickClipBingo);
            }
            else
            {
                Soundsource.PlayOneShot(ClickClipWrong);

                // Example: a score of 5 drops to -5 and is clamped to 0, so the score never goes
                // below zero.
                cGameEngine.nScore -= 10;
                if (cGameEngine.nScore <= 0)
                {
                    cGameEngine.nScore = 0;
                }
            }

            // 선택 상황을 해제하는 처리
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

    public void BT_EXIT()
    {
        // Outside the editor the process is killed, which ends it at once without OnDestroy, so an
        // unfinished game is saved first. In the editor the button does nothing.
        if ( !Application.isEditor)
        {
            if( !m_bISFinish)
            {
                // 새로고침전에 저장과 프로세스 종료 순서로 진행해주시길 부탁드립니다.
                SaveSceneDate();
            }
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }

    public void Hint()
    {
        // Pressing Hint again while a hint is active does nothing and is not counted.
        if (bHint)
        {
            return;
        }

        // 헌트를 해본의미가 없어질수 있으니 일단 만족 카드를 무작위로 설정하는 처리를 넣어본다.
        arrHintSetCardIndex = cGameEngine.arrSetCardsIndex;
        // Three random swaps reorder the set's slots. Because the array is the engine's own,
        // Update's glow loop reads this new order.
        for (int i = 0; i < 3; ++i)
        {
            int r = Random.Range(0, 3);
            int itemp = arrHintSetCardIndex[i];
            arrHintSetCardIndex[i] = arrHintSetCardIndex[r];
            arrHintSetCardIndex[r] = itemp;
        }

        cGameEngine.nHints++;

        // 힌트 표시 상황 On
        bHint = true;
    }

    #region 연속재생을 위한 저장, 불러오기 함수
    public void SaveSceneDate()
    {
        // These keys mirror LoadSceneDate. The table is saved as comma-separated card numbers, and
        // the deck is saved from nCurIndex onward.
        PlayerPrefs.SetInt("continueScoreEasy", cGameEngine.nScore);
        PlayerPrefs.SetFloat("continueTimeEasy", cGameEngine.fTimeSpan);

        PlayerPrefs.SetInt("continueWrongEasy", cGameEngine.nWrong);
        PlayerPrefs.SetInt("continueHintsEasy", cGameEngine.nHints);

        if (bHint)
        {
            PlayerPrefs.SetInt("continueIsbHintEasy", 1);
        }
        else
        {
            PlayerPrefs.SetInt("continueIsbHintEasy", 0);
        }

        PlayerPrefs.SetFloat("continueDeltaEasy", delta);

        PlayerPrefs.SetInt("continueCurIndexEasy", cGameEngine.GetCurIndex());
        PlayerPrefs.SetString("continueCurNumbersEasy", cGameEngine.GetCurCardNumber());
        PlayerPrefs.SetString("continueRemainOrderEasy", cGameEngine.GetRemainOrder());

        PlayerPrefs.Save();
    }

    public bool LoadSceneDate()
    {
        // The game is restored only when the lobby asked to continue and a saved score of 0 or
        // more exists. A missing key counts as -1.
        if (!Lobby.bIsContinue)
        {
            return false;
        }

        int nScore = -1;
        if (PlayerPrefs.HasKey("continueScoreEasy"))
        {
            nScore = PlayerPrefs.GetInt("continueScoreEasy");
        }

        if (nScore < 0)
        {
            return false;
        }

        cGameEngine.nScore = nScore;
        cGameEngine.fTimeSpan = PlayerPrefs.GetFloat("continueTimeEasy");
        cGameEngine.nWrong = PlayerPrefs.GetInt("continueWrongEasy");
        cGameEngine.nHints = PlayerPrefs.GetInt("continueHintsEasy");

        int nisbHint = PlayerPrefs.GetInt("continueIsbHintEasy");
        if (nisbHint == 0)
        {
            bHint = false;
        }
        else
        {
            bHint = true;
        }

        delta = PlayerPrefs.GetFloat("continueDeltaEasy");

        int nCurIndex = PlayerPrefs.GetInt("continueCurIndexEasy");
        // SetCurIndex must come first, because SetRemainOrder writes the saved deck into arrOrder
        // starting at nCurIndex.
        cGameEngine.SetCurIndex(nCurIndex);

        string strRemainOrder = PlayerPrefs.GetString("continueRemainOrderEasy");
        cGameEngine.SetRemainOrder(strRemainOrder);

        string strCardNumber = PlayerPrefs.GetString("continueCurNumbersEasy");
        string[] strNumbers = strCardNumber.Split(',');
        
        for (int i = 0; i < 9; ++i)
        {
            GameObject goCard = Instantiate(pfCard);
            // Restored cards start at their slots rather than at the dummy deck position.
            goCard.transform.position = Loading.dictData.CardPosEasy[i];
            goCard.GetComponent<Card>().m_cCardInfo = cGameEngine.GetCardInfo(System.Convert.ToInt32(strNumbers[i]));
            goCard.GetComponent<Card>().GoalPos = Loading.dictData.CardPosEasy[i];
            goCard.GetComponent<Card>().nPlaceIndex = i;
            cGameEngine.arrCurCardInfo[i] = new Dict.CardInfo(goCard.GetComponent<Card>().m_cCardInfo);
        }

        return true;
    }
    #endregion

    #region BGM 연주 함수

    /// <summary>
    /// BGM 셔플
    /// </summary>
    private void ShuffleBGM()
    {
        //아직 한 곡도 연주되지 않았다.
        arrBGMOrder = new int[Lobby.arrClipBGM.Length];
        nCurBGM = 0;
        //셔플할 인덱스 테이블을 준비한다.
        for (int i = 0; i < arrBGMOrder.Length; i++)
        {
            arrBGMOrder[i] = i;
        }
        //Fisher-Yates순으로 셔플
        for (int i = 0; i < arrBGMOrder.Length; i++)
        {
            // j is drawn from i to Length-1, which is the Fisher-Yates step.
            int j = Random.Range(0, arrBGMOrder.Length - i) + i;
            int t = arrBGMOrder[i];
            arrBGMOrder[i] = arrBGMOrder[j];
            arrBGMOrder[j] = t;
        }
    }
    /// <summary>
    /// 셔플된 순서에서 연속재생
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
        //재생중이라면 가능한하지 않는다
        if (Soundsource.isPlaying)
        {
            return;
        }
        //다음 곡
        nCurBGM++;
        // nCurBGM is advanced before playing, so with three tracks the entries play in the order
        // 1, 2, 0, 1, and so on.
        if (nCurBGM >= arrBGMOrder.Length)
        {
            //마지막 곡까지 들었기 때문에 셔플을 처음부터
            nCurBGM = 0;
        }
        //다음 곡을 설정해 재생
        Soundsource.clip = Lobby.arrClipBGM[arrBGMOrder[nCurBGM]];
        Soundsource.Play();
    }
    #endregion

    // 게임방법 전시 및 종료
    public void BT_HOWTO()
    {
        cGameEngine.cvHowto.SetActive(true);
        // Opening the how-to panel pauses the game the same way the back key does, freezing
        // Update.
        cGameEngine.bISPaused = true;
    }

    public void BT_HOWTOEXIT()
    {
        cGameEngine.cvHowto.SetActive(false);
        cGameEngine.bISPaused = false;
        Soundsource.Play();
    }

    // 게임 종료
    private void OnDestroy()
    {
        // Leaving the scene any way other than a normal finish saves the game so that it can be
        // continued.
        if (!m_bISFinish)
        {
            SaveSceneDate();
        }
    }
}
