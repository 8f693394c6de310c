/*
 * Runs one untimed round of a card-matching game through the GameEngine component on the same
 * object. Start deals twelve cards or restores a saved round. Each unpaused frame, Update advances
 * the clock, judges three selected cards, and refills or redeals the table. The round ends when
 * the deck is empty and the engine reports no set. The delta timer since the last correct set
 * drives scoring, the hint button and the hint glow. Progress goes to PlayerPrefs "continue" keys
 * on destroy or exit unless the round finished, and LoadSceneDate reads it back when the lobby
 * asks to continue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Single : MonoBehaviour
{
    public GameObject pfCard;
    GameEngine cGameEngine;

    Text txtimespan;
    Text txScore;
    Text txRemainCard;
    GameObject btHint;
    /// <summary>
    /// True from a Hint call until the next correct set; while true, a correct set scores a flat 10
    /// and Update makes set cards glow.
    /// </summary>
    bool bHint;
    /// <summary>
    /// New cards are spawned at this object's position, with GoalPos set to their table slot.
    /// </summary>
    GameObject goCardDummy;

    /// <summary>
    /// Seconds since the round began or since the last correct set; it grows only in CheckJudgeSet,
    /// so it stops while paused.
    /// </summary>
    float delta;

    public AudioSource Soundsource;
    
    public AudioClip ClickClipBingo;
    public AudioClip ClickClipWrong;

    /// <summary>
    /// Shuffled play order of indices into Lobby.arrClipBGM; nCurBGM is the current position in it.
    /// </summary>
    int[] arrBGMOrder;
    int nCurBGM;
    /// <summary>
    /// Set just before the result scene loads so OnDestroy does not save over the cleared
    /// continueScore marker.
    /// </summary>
    bool m_bISFinish;

    /// <summary>
    /// Replaced in Hint by a reference to the engine's own array.
    /// </summary>
    int[] arrHintSetCardIndex = new int[3];

    // Start is called before the first frame update
    void Start()
    {
        // Objects are found by name, so the scene needs a Canvas with txTime, txScore and
        // txRemainCard children, plus active objects named set-card and btHint.
        txtimespan = GameObject.Find("Canvas").transform.Find("txTime").GetComponent<Text>();
        txScore = GameObject.Find("Canvas").transform.Find("txScore").GetComponent<Text>();
        txRemainCard = GameObject.Find("Canvas").transform.Find("txRemainCard").GetComponent<Text>();
        goCardDummy = GameObject.Find("set-card");

        btHint = GameObject.Find("btHint");
        btHint.SetActive(false);

        cGameEngine = GetComponent<GameEngine>();
        
        // A restored round has already placed its cards. Otherwise shuffle and deal twelve to
        // slots 0 to 11, each recorded in arrCurCardInfo under the same slot index.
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
        // Escape toggles pause; resuming goes through BT_RESUME so the music restarts too.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (cGameEngine.bISPaused == false)
            {
                cGameEngine.cvPaused.SetActive(true);
                cGameEngine.bISPaused = true;
            } else
            {
                BT_RESUME();
            }
        }

        // While paused the method returns here, so the clock, delta, judging and the end check all
        // freeze.
        if (cGameEngine.bISPaused)
        {
            Soundsource.Pause();
            return;
        }
        ContinuousPlay();
        // The hint button is offered only after 20 seconds without a correct set.
        if (delta >= 20.0f)
        {
            btHint.SetActive(true);
        } else
        {
            btHint.SetActive(false);
        }

        if (bHint == true)
        {
            // More of the set is revealed as the wait grows: one card below 25 s, two from 25 s,
            // three from 60 s. With delta 30, the slots in the first two entries of
            // arrSetCardsIndex glow.
            int nBlinkCount = 1;
            if (delta >= 60.0f)
            {
                nBlinkCount = 3;
            } else
            if (delta >= 25.0f)
            {
                nBlinkCount = 2;
            }

            GameObject[] goCard = GameObject.FindGameObjectsWithTag("Card");
            for (int i = 0; i < goCard.Length; i++)
            {
                for (int j = 0; j < nBlinkCount; j++)
                {
                    // Hint shuffled arrSetCardsIndex in place, so which set cards light up first
                    // is random.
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
        // The set check runs first and may refill the three selected slots; only then is the
        // engine asked for a set on the new table.
        CheckJudgeSet();

        // A negative first index is treated as no set on the table. calSetCard is asked again, and
        // when it sets bAdded, twelve new cards are dealt over every slot. The break stops the
        // loop once the deck is empty, leaving the negative index for the end check.
        while (cGameEngine.arrSetCardsIndex[0] < 0)
        {
            bool bAdded = false;
            cGameEngine.calSetCard(ref bAdded);
            if (bAdded == true )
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
        
        // The round ends only when the deck is empty and no set remains. Setting continueScore to
        // -1 makes LoadSceneDate refuse the old save.
        if (cGameEngine.GetRemainCount() <= 0 && cGameEngine.arrSetCardsIndex[0] < 0)
        {
            //Game to Win
            PlayerPrefs.SetInt("LastScore", cGameEngine.nScore);
            PlayerPrefs.SetFloat("LastTime", cGameEngine.fTimeSpan);
            PlayerPrefs.SetInt("LastWrong", cGameEngine.nWrong);
            PlayerPrefs.SetInt("LastHints", cGameEngine.nHints);
            //삭제
            PlayerPrefs.SetInt("continueScore", -1);
            PlayerPrefs.Save();
            m_bISFinish = true;
            SceneManager.LoadScene("GameResult");
        }
    }

    /// <summary>
    /// Adds the frame time to the engine's elapsed total and shows it as minutes:seconds. The cast
    /// truncates before dividing, so 125.7 s gives m = 2, s = 5 and the text 2:05.
    /// </summary>
    private void UIRefresh()
    {
        cGameEngine.fTimeSpan += Time.deltaTime;
        int m = ((int)cGameEngine.fTimeSpan / 60);
        int s = ((int)cGameEngine.fTimeSpan - m * 60);
        txtimespan.text = string.Format("{0}:{1:00}", m, s);
        txScore.text = "" + cGameEngine.nScore;
        txRemainCard.text = "" + cGameEngine.GetRemainCount();
    }

    /// <summary>
    /// Acts only once three cards are selected. A correct set scores by speed: up to 5 s gives 100,
    /// up to 7 s gives 80, up to 10 s 50, up to 20 s 30, up to 30 s 20, and beyond that 10. With a
    /// hint active it is a flat 10, and delta 6.2 gives 80. A wrong pick costs 10, clamped at 0,
    /// and the selection is cleared either way.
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
                    } else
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
                // Replacement cards go only to the three selected slots, and only while the deck
                // still has cards.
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
                // Clearing the hint ends the flat-10 scoring and the glow for the next set.
                bHint = false;
                Soundsource.PlayOneShot(ClickClipBingo);
            }
            else
            {
                Soundsource.PlayOneShot(ClickClipWrong);
                cGameEngine.nScore -= 10;
                if (cGameEngine.nScore <= 0) cGameEngine.nScore = 0;
            }
            cGameEngine.InitSelectCard();
        }
    }

    /// <summary>
    /// Hides the pause canvas and restarts the audio source that Update paused.
    /// </summary>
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
    /// Does nothing in the editor. In a build it first saves an unfinished round, because killing
    /// the process ends it at once, without the scene teardown that would run OnDestroy.
    /// </summary>
    public void BT_EXIT()
    {
        if (Application.isEditor == false)
        {
            if(m_bISFinish == false)
            {
                SaveSceneDate();
            }
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }

    /// <summary>
    /// Ignored while a hint is active. Arrays are references, so the swaps below reorder the
    /// engine's own arrSetCardsIndex, which Update reads to pick the glowing cards. Each use adds
    /// one to nHints.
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
    /// Stores the counters, the hint flag as 0 or 1, delta, the deck index, and the table and
    /// remaining-deck contents as engine-built strings.
    /// </summary>
    public void SaveSceneDate()
    {
        PlayerPrefs.SetInt("continueScore", cGameEngine.nScore);
        PlayerPrefs.SetFloat("continueTime", cGameEngine.fTimeSpan);
        PlayerPrefs.SetInt("continueWrong", cGameEngine.nWrong);
        PlayerPrefs.SetInt("continueHints", cGameEngine.nHints);

        if (bHint == true)
        {
            PlayerPrefs.SetInt("continueIsbHint", 1);
        } else
        {
            PlayerPrefs.SetInt("continueIsbHint", 0);
        }
        
        PlayerPrefs.SetFloat("continueDelta", delta); 
        PlayerPrefs.SetInt("continueCurIndex", cGameEngine.GetCurIndex());
        PlayerPrefs.SetString("continueCurNumbers", cGameEngine.GetCurCardNumber());
        PlayerPrefs.SetString("continueRemainOrder", cGameEngine.GetRemainOrder());

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns false, so the caller deals a new round, when the lobby did not ask to continue or
    /// when continueScore is missing or negative. Otherwise it restores the state SaveSceneDate
    /// wrote and rebuilds the twelve cards from the comma-separated card numbers.
    /// </summary>
    public bool LoadSceneDate()
    {
        if(Lobby.bIsContinue == false)
        {
            return false;
        }
        int nScore = -1;
        
        if (PlayerPrefs.HasKey("continueScore"))
        {
            nScore = PlayerPrefs.GetInt("continueScore");
        }
        if(nScore < 0)
        {
            return false;
        }

        cGameEngine.nScore = nScore;
        cGameEngine.fTimeSpan = PlayerPrefs.GetFloat("continueTime");
        cGameEngine.nWrong = PlayerPrefs.GetInt("continueWrong");
        cGameEngine.nHints = PlayerPrefs.GetInt("continueHints");
        int nbHint = PlayerPrefs.GetInt("continueIsbHint");
        if (nbHint == 0)
        {
            bHint = false;
        } else
        {
            bHint = true;
        }

        delta = PlayerPrefs.GetFloat("continueDelta");
        int nCurIndex = PlayerPrefs.GetInt("continueCurIndex");

        cGameEngine.SetCurIndex(nCurIndex);

        string sRemainOrder = PlayerPrefs.GetString("continueRemainOrder");
        cGameEngine.SetRemainOrder(sRemainOrder);

        string sCardNumbers = PlayerPrefs.GetString("continueCurNumbers");
        string[] arrCardNumbers = sCardNumbers.Split(',');
        for (int i = 0; i < 12; i++)
        {
            GameObject go = Instantiate(pfCard);
            // Restored cards start at their slot rather than at the deck position.
            go.transform.position = Loading.dictData.CardPos[i];
            go.GetComponent<Card>().m_cCardInfo = cGameEngine.GetCardInfo(System.Convert.ToInt32(arrCardNumbers[i]));
            go.GetComponent<Card>().GoalPos = Loading.dictData.CardPos[i];
            go.GetComponent<Card>().nPlaceIndex = i;
            cGameEngine.arrCurCardInfo[i] = new Dict.CardInfo(go.GetComponent<Card>().m_cCardInfo);
        }

        return true;
    }

    /// <summary>
    /// Fisher–Yates shuffle: each step swaps position i with a random position from i to the end.
    /// </summary>
    private void ShuffleBGM()
    {
        arrBGMOrder = new int[Lobby.arrClipBGM.Length];
        // ContinuousPlay increments before playing, so with two or more clips the first track
        // heard is arrBGMOrder[1].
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
    /// Starts the next clip in the shuffled order whenever the source is not playing, wrapping
    /// after the last one.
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
    /// Opens the how-to canvas and sets the pause flag; the next Update then pauses the music.
    /// </summary>
    public void BT_HOWTO()
    {
        cGameEngine.cvHowto.SetActive(true);
        cGameEngine.bISPaused = true;
    }

    /// <summary>
    /// Closes the how-to canvas and resumes play and music; the pause canvas is left as it is.
    /// </summary>
    public void BT_HOWTOEXIT()
    {
        cGameEngine.cvHowto.SetActive(false);
        cGameEngine.bISPaused = false;
        Soundsource.Play();
    }

    /// <summary>
    /// Saves an unfinished round whenever this object is destroyed, for example when BT_MAINMENU
    /// loads the lobby.
    /// </summary>
    private void OnDestroy()
    {
        if (m_bISFinish == false)
        {
            SaveSceneDate();
        }
    }
}
