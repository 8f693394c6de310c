using UnityEngine;
using System;

/// <summary>
/// Holds the deck order, the board card info, the selection and set detection; the board has 12
/// places in modes 0 and 2 and 9 otherwise.
/// </summary>
public class GameEngine : MonoBehaviour
{
    /// <summary>
    /// Positions before nCurIndex are already drawn; positions from nCurIndex to the end are the
    /// remaining deck.
    /// </summary>
    private int[] arrOrder;
    private int nCurIndex;

    // 선택된 카드에 관한 정보
    // 일단 기본으로 3 장이한 세트, 9개 카드배치라고 전제한다.
    public int[] arrSetCardsIndex;

    public int[] arrSelectCardsIndex;

    // 현재의 카드 정보
    // 카드 배치에 조작이 생길 경우 따라붙게 한다.
    public Dict.CardInfo[] arrCurCardInfo;

    // 개인점수
    public float fTimeSpan;
    public int nScore;

    public int nWrong;          // 틀렸을 횟수
    public int nHints;          // 힌트보기를 사용한 횟수

    public GameObject cvPaused;
    public GameObject cvHowto;
    public bool bISPaused;

    public float fTimeLimit = 180.0f;
    public float fTimeLimitEasy = 90.0f;

    private int nPutCount;      // 화면에 놓인 카드 갯수

    void Awake()
    {
        arrOrder = new int[81];
        arrSetCardsIndex = new int[3];
        InitSetCard();

        arrSelectCardsIndex = new int[3];
        InitSelectCard();

        // The board size must be fixed here in Awake, before any Start runs, because
        // GameEasy.Start writes into arrCurCardInfo.
        if (Lobby.nGameMode == 0 || Lobby.nGameMode == 2)
        {
            nPutCount = 12;
        }
        else
        {
            nPutCount = 9;
        }
        arrCurCardInfo = new Dict.CardInfo[nPutCount];
    }

    void Start()
    {
        // 옵션 버튼 초기화
        cvPaused = GameObject.Find("plPaused");
        cvPaused.SetActive(false);

        // 게임방법 버튼 초기화
        cvHowto = GameObject.Find("plHowto");
        cvHowto.SetActive(false);
    }

    void Update()
    {
    }

    public void ShuffleCard()
    {
        for (int i = 0; i < Loading.dictData.nMaxCount; ++i)
        {
            arrOrder[i] = i;
        }

        // Fisher-Yates 순서로 섞기
        for (int i = 0; i < arrOrder.Length; ++i)
        {
            // Shuffles all 81 slots; this assumes nMaxCount is 81, otherwise slots past nMaxCount
            // stay zero.
            int j = UnityEngine.Random.Range(0, arrOrder.Length - i) + i;

            int n = arrOrder[i];
            arrOrder[i] = arrOrder[j];
            arrOrder[j] = n;
        }
    }

    public void ReShuffleCard()
    {
        GameObject[] arrGO = GameObject.FindGameObjectsWithTag("Card");
        for (int i = 0; i < arrGO.Length; ++i)
        {
            Destroy(arrGO[i]);
        }

        // Board cards and undrawn cards are pooled together, so the board can be redealt from the
        // mix.
        int nCount = GetRemainCount() + nPutCount;
        int[] section = new int[nCount];

        // 세트 폐지할 때 아직 남은 카드와 세트폐지로 만들어진 신규 카드로 재셋팅 한다.
        for (int i = 0; i < nPutCount; ++i)
        {
            section[i] = arrCurCardInfo[i].nNumber;
        }

        for (int i = 0; i < GetRemainCount(); ++i)
        {
            int m = i + nPutCount;
            section[m] = arrOrder[i + nCurIndex];
        }

        // Fisher-Yates 순서로 섞기
        for (int i = 0; i < section.Length; ++i)
        {
            int j = UnityEngine.Random.Range(0, section.Length - i) + i;

            int n = section[i];
            section[i] = section[j];
            section[j] = n;
        }

        // 배열에 세트 폐지된 카드의 순서를 반영한다.
        // Once the timed deck has started over, fewer cards than the table holds may be drawn.
        nCurIndex = Math.Max(0, nCurIndex - nPutCount);
        for (int i = nCurIndex; i < arrOrder.Length; ++i)
        {
            arrOrder[i] = section[i - nCurIndex];
        }
    }

    public void ShuffleCardEasy()
    {
        // 난이도가 낮을때의 카드 편성
        int nRandType = UnityEngine.Random.Range(0, 3) * 27;

        for (int i = 0; i < 3; ++i)
        {
            for (int j = 0; j < 27; j++)
            {
                arrOrder[j + (i * 27)] = j + nRandType;
            }
        }

        int nDist = 27;
        for (int i = 0; i < 3; ++i)
        {
            for (int j = 0; j < nDist; ++j)
            {
                int nMaxLimit = nDist + (i * 27) - j;
                // Each 27-slot block is shuffled only within itself, so each third of the deck
                // contains every card of the block once.
                int nSeed = UnityEngine.Random.Range((i * 27), nMaxLimit) + j;

                int nTemp = arrOrder[j + (i * 27)];
                arrOrder[j + (i * 27)] = arrOrder[nSeed];
                arrOrder[nSeed] = nTemp;
            }
        }
    }

    public void ReShuffleCardEasy()
    {
        GameObject[] arrGO = GameObject.FindGameObjectsWithTag("Card");
        for (int i = 0; i < arrGO.Length; ++i)
        {
            Destroy(arrGO[i]);
        }

        int nCount = GetRemainCount() + 9;
        int[] section = new int[nCount];

        // 세트 폐지할 때 아직 남은 카드와 세트폐지로 만들어진 신규 카드로 재셋팅 한다.
        for (int i = 0; i < 9; ++i)
        {
            section[i] = arrCurCardInfo[i].nNumber;
        }

        for (int i = 0; i < GetRemainCount(); ++i)
        {
            int m = i + 9;
            section[m] = arrOrder[i + nCurIndex];
        }

        // Fisher-Yates 순서로 섞기
        for (int i = 0; i < section.Length; ++i)
        {
            int j = UnityEngine.Random.Range(0, section.Length - i) + i;

            int n = section[i];
            section[i] = section[j];
            section[j] = n;
        }

        // 배열에 세트 폐지된 카드의 순서를 반영한다.
        // Once the timed deck has started over, fewer cards than the table holds may be drawn.
        nCurIndex = Math.Max(0, nCurIndex - 9);
        for (int i = nCurIndex; i < arrOrder.Length; ++i)
        {
            arrOrder[i] = section[i - nCurIndex];
        }
    }

    /// <summary>
    /// 셔플된 순서에서 다음카드를 반환한다.
    /// </summary>
    /// <returns></returns>
    public Dict.CardInfo GetNextCardInfo()
    {
        if (Loading.dictData.nMaxCount <= nCurIndex)
        {
            nCurIndex = Loading.dictData.nMaxCount - 1;
            //여기서 숫자를 리셋하면 전체를 한번 돌릴 수 있다.
            //0으로 리셋하면 다시 암기하지 않으면 안 될 수도 있다.
        }

        if (Lobby.nGameMode == 2 && nCurIndex >= Loading.dictData.nMaxCount - 1)
        {//보스 운용 에서 전+후반부에 대체할 장수를 받기 위해
            nCurIndex = 0;
        }

        int nCurSrc = arrOrder[nCurIndex];
        nCurIndex++;

        return Loading.dictData.arrAllCardInfo[nCurSrc];
    }

    public Dict.CardInfo GetNextCardInfoEasy()
    {
        // Once the deck is exhausted, the index is held at the last card instead of reading past
        // the end.
        if (Loading.dictData.nMaxCount <= nCurIndex)
        {
            nCurIndex = Loading.dictData.nMaxCount - 1;
            //여기서 숫자를 리셋하면 전체를 한번 돌릴 수 있다.
            //0으로 리셋하면 다시 암기하지 않으면 안 될 수도 있다.
        }
        if ((Lobby.nGameMode == 3) && (nCurIndex >= Loading.dictData.nMaxCount - 1))
        {//보스 운용 에서 전+후반부에 대체할 장수를 받기 위해
            nCurIndex = 0;
        }

        int nCurSrc = arrOrder[nCurIndex];

        // 현재 필드상에 배치된 것과 중복된 카드가 있는지를 확인하는 루틴
        int nCnt = 0;
        int nTempNum = nCurSrc;
        // The easy deck repeats cards, so this skips ahead past card numbers already on the board,
        // stopping before the deck's last slot.
        while (nCurIndex + nCnt < (Loading.dictData.nMaxCount - 1))
        {
            bool bCheck = false;
            for (int i = 0; i < 9; i++)
            {
                if (arrCurCardInfo[i] != null)
                {
                    if (arrCurCardInfo[i].nNumber == nTempNum)
                    {
                        ++nCnt;
                        nTempNum = arrOrder[(nCurIndex + nCnt)];
                        bCheck = true;
                    }
                }
                if (bCheck)
                {
                    break;
                }
            }
            if (!bCheck)
            {
                break;
            }
        }
        
        // The first card not on the board is swapped into the current position so the skipped
        // cards stay in the deck.
        if ((nCnt > 0) && (nCurIndex + nCnt <= (Loading.dictData.nMaxCount - 1)))
        {
            int nChange = arrOrder[nCurIndex];
            arrOrder[nCurIndex] = arrOrder[nCurIndex + nCnt];
            arrOrder[nCurIndex + nCnt] = nChange;
            nCurSrc = nTempNum;
        }
        
        nCurIndex++;

        return Loading.dictData.arrAllCardInfo[nCurSrc];
    }

    /// <summary>
    /// 아직 뽑지 않은 카드의 장수
    /// </summary>
    /// <returns></returns>
    public int GetRemainCount()
    {
        // Reaches zero when the deck is empty; all end-of-game checks use this value.
        return Loading.dictData.nMaxCount - nCurIndex;
    }

    public bool JudgeSet(Dict.CardInfo[] selectCard)
    {
        // 파라메터의 수량이 3 이 아니라면 SET 긍정적 여부 판단을 할 수 없다.
        if (selectCard.Length != 3)
        {
            return false;
        }

        // A set requires each of the four attributes to be either all the same or all different
        // across the three cards.
        for (int i = 0; i < 4; ++i)
        {
            // 그렇다면 네가지 정보 0, 1 두번다가 같거나 다를 필요가 있다.
            if (selectCard[0].m_byCodition[i] == selectCard[1].m_byCodition[i])
            {
                if (selectCard[0].m_byCodition[i] != selectCard[2].m_byCodition[i])
                {
                    return false;
                }
            }
            else
            {
                if ((selectCard[0].m_byCodition[i] == selectCard[2].m_byCodition[i]) ||
                    (selectCard[1].m_byCodition[i] == selectCard[2].m_byCodition[i]))
                {
                    return false;
                }
            }
        }

        return true;
    }

    private void InitSetCard()
    {
        // 일단 행 우선으로 검색해 독립하도록 한다.
        arrSetCardsIndex[0] = -1;
        arrSetCardsIndex[1] = -1;
        arrSetCardsIndex[2] = -1;
    }

    public void InitSelectCard()
    {
        // 일단 행 우선으로 검색해 독립하도록 한다.
        arrSelectCardsIndex[0] = -1;
        arrSelectCardsIndex[1] = -1;
        arrSelectCardsIndex[2] = -1;
    }

    public void calSetCard(ref bool bRenew)
    {
        // A set found earlier stays cached until InitSetCard clears it after a correct set.
        if (arrSetCardsIndex[0] >= 0)
        {
            // 이미 산출되어 있으면 확인을 하지 않는다.
            return;
        }
        //일단 캔버스에 앉혀있는 카드를 돌린다.
        else
        { //일단한번 돌린다.
            // Checks every combination of three places in order; emptied places (nNumber -1) are
            // skipped.
            for (int i = 0; i < nPutCount - 2; ++i)
            {
                for (int j = i + 1; j < nPutCount - 1; ++j)
                {
                    for (int k = j + 1; k < nPutCount; ++k)
                    {
                        if (arrCurCardInfo[i].nNumber < 0)
                        {
                            continue;
                        }
                        if (arrCurCardInfo[j].nNumber < 0)
                        {
                            continue;
                        }
                        if (arrCurCardInfo[k].nNumber < 0)
                        {
                            continue;
                        }
                        Dict.CardInfo[] arrCardInfo = new Dict.CardInfo[3];

                        arrCardInfo[0] = arrCurCardInfo[i];
                        arrCardInfo[1] = arrCurCardInfo[j];
                        arrCardInfo[2] = arrCurCardInfo[k];

                        if (JudgeSet(arrCardInfo))
                        {
                            Debug.Log("Set Cards : " + i + ", " + j + ", " + k);

                            arrSetCardsIndex[0] = i;
                            arrSetCardsIndex[1] = j;
                            arrSetCardsIndex[2] = k;

                            return;
                        }
                    }
                }
            }

            // Reshuffles only when there are cards left to draw; with an empty deck and no set on
            // the board, the game ends.
            if (GetRemainCount() > 0)
            {
                bRenew = true;

                if (Lobby.nGameMode == 0 || Lobby.nGameMode == 2)
                {
                    ReShuffleCard();
                }
                else
                {
                    ReShuffleCardEasy();
                }

                // 할 리매쉬 하기 때문에, 카드가 보이지 않기 때문에 리매쉬 상황은 표시되지 않는다.
            }
        }
    }

    /// <summary>
    /// 선택된 카드의 장수
    /// </summary>
    /// <returns></returns>
    public int GetSelectsCardCount()
    {
        int nCount = 0;
        for (int i = 0; i < 3; ++i)
        {
            if (arrSelectCardsIndex[i] >= 0)
            {
                nCount++;
            }
        }

        return nCount;
    }

    // 카드 선택 상황을 갱신한다.
    public void SelectCard(int nPlaceIndex)
    {
        // 이미 선택되어 있었다면 전개
        for (int i = 0; i < 3; ++i)
        {
            if (arrSelectCardsIndex[i] == nPlaceIndex)
            {
                arrSelectCardsIndex[i] = -1;
                return;
            }
        }

        // 선택되어져 있지 않기 때문에 순서대로 비어있는 박스를 골라서 선택 처리를 한다.
        for (int i = 0; i < 3; ++i)
        {
            if (arrSelectCardsIndex[i] < 0)
            {
                arrSelectCardsIndex[i] = nPlaceIndex;
                break;
            }
        }
    }

    public bool CheckJudgeSet()
    {
        bool bIsSet = false;

        Dict.CardInfo[] arrCardInfo = new Dict.CardInfo[3];
        // Assumes three cards are selected; -1 indices would throw here, which is why the caller
        // checks the count first.
        arrCardInfo[0] = arrCurCardInfo[arrSelectCardsIndex[0]];
        arrCardInfo[1] = arrCurCardInfo[arrSelectCardsIndex[1]];
        arrCardInfo[2] = arrCurCardInfo[arrSelectCardsIndex[2]];

        if (JudgeSet(arrCardInfo))
        {
            Debug.Log("Set!!!");

            // 지금 SET에 관계된 카드는 사라지게 할 필요가 있다.
            GameObject[] arrGO = GameObject.FindGameObjectsWithTag("Card");
            for (int i = 0; i < arrGO.Length; ++i)
            {
                // A found set ends the hint, so no card on the table keeps its glow.
                arrGO[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                for (int j = 0; j < 3; ++j)
                {
                    if (arrGO[i].GetComponent<Card>().nPlaceIndex == arrSelectCardsIndex[j])
                    {
                        Destroy(arrGO[i]);
                        break;
                    }
                }
            }

            bIsSet = true;

            // 여전히 카드 설정정보에 이번이 산출되고, 만족 치에 대한 내용이기 때문에 
            // 지금 당장의 있는 SET을 파기한다.
            InitSetCard();
            arrCurCardInfo[arrSelectCardsIndex[0]].nNumber = -1;
            arrCurCardInfo[arrSelectCardsIndex[1]].nNumber = -1;
            arrCurCardInfo[arrSelectCardsIndex[2]].nNumber = -1;
        }
        else
        {
            Debug.Log("Not Set!!!");

            // 셋トが不満足の内容
            // 선택한 3 카드를 원래대로 늘어 놓는다.
            GameObject[] arrGO = GameObject.FindGameObjectsWithTag("Card");
            for (int i = 0; i < arrGO.Length; ++i)
            {
                for (int j = 0; j < 3; ++j)
                {
                    if (arrGO[i].GetComponent<Card>().nPlaceIndex == arrSelectCardsIndex[j])
                    {
                        arrGO[i].GetComponent<Card>().Select();
                        arrGO[i].GetComponent<Card>().bWrong = true;
                    }
                }
            }

            bIsSet = false;
            nWrong++;
        }

        return bIsSet;
    }

    public Dict.CardInfo GetCardInfo(int nNumber)
    {
        return Loading.dictData.arrAllCardInfo[nNumber];
    }

    public int GetCurIndex()
    {
        return nCurIndex;
    }

    public string GetCurCardNumber()
    {
        // The save string is comma-separated, one card number per board place.
        string strNumbers = arrCurCardInfo[0].nNumber.ToString();
        for (int i = 1; i < arrCurCardInfo.Length; i++)
        {
            strNumbers += ",";
            strNumbers += arrCurCardInfo[i].nNumber.ToString();
        }

        return strNumbers;
    }

    public string GetRemainOrder()
    {
        // Only the undrawn part of the deck is saved; SetRemainOrder restores it at the same
        // offset.
        string strOrder = nCurIndex < arrOrder.Length ? arrOrder[nCurIndex].ToString() : "";
        for (int i = nCurIndex + 1; i < arrOrder.Length; i++)
        {
            strOrder += ",";
            strOrder += arrOrder[i].ToString();
        }

        return strOrder;
    }

    public void SetCurIndex(int nIdx)
    {
        nCurIndex = nIdx;
    }

    public void SetRemainOrder(string strRemainOrder)
    {
        string[] strIndices = strRemainOrder.Split(',');

        for (int i = 0; i < nCurIndex; i++)
        {
            // Drawn positions are zero-filled, because they are never read again.
            arrOrder[i] = 0;
        }

        for (int i = nCurIndex; i < arrOrder.Length; i++)
        {
            arrOrder[i] = System.Convert.ToInt32(strIndices[i - nCurIndex]);
        }
    }
}
