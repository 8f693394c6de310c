/*
 * Checks GameEngine's deck and set rules on bare engines that never start. Each test picks the
 * game mode, builds the table or deck directly through the engine's setters, and then calls one
 * method. It then reads back the table, the found set or the comma-separated deck order. Cards are
 * named by their index in the loaded card list, where colour, count, symbol and shading each take
 * 0 to 2.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the games rest on, through GameEngine on a GameObject as the stand-in runs it.
/// </summary>
public class GameEngineTests : PlayTest
{
    /// <summary>
    /// Inactive, so that it never starts: its Start looks up the panels of a game scene.
    /// </summary>
    private static GameEngine NewEngine(int nMode)
    {
        // The mode is a static field, so it is set before the engine is made and stays in force
        // for every call the test makes on it.
        Lobby.nGameMode = nMode;
        GameObject go = new GameObject("GameObject");
        GameEngine cEngine = go.AddComponent<GameEngine>();
        go.SetActive(false);
        return cEngine;
    }

    private static Dict.CardInfo CardOf(int nColour, int nCount, int nSymbol, int nShading)
    {
        // The index is arithmetic in base three with colour highest: CardOf(0, 1, 1, 2) is 0 + 9 +
        // 3 + 2 = 14. It relies on the list being ordered by number, which
        // LoadingOpensTheLobbyWithTheCards checks.
        return Loading.dictData.arrAllCardInfo[nColour * 27 + nCount * 9 + nSymbol * 3 + nShading];
    }

    private static int[] Deck(GameEngine cEngine)
    {
        // The remaining deck comes back as comma-separated card numbers in draw order.
        return cEngine.GetRemainOrder().Split(',').Select(int.Parse).ToArray();
    }

    private static void Draw(GameEngine cEngine, int nCount)
    {
        // Each draw moves the engine's place in the deck on by one, and the cards are thrown away.
        for (int i = 0; i < nCount; i++)
        {
            cEngine.GetNextCardInfo();
        }
    }

    /// <summary>
    /// Deals twelve cards whose attributes are all 0 or 1: no three of them form a set.
    /// </summary>
    private static void DealNoSet(GameEngine cEngine)
    {
        // The filter keeps cards with every attribute 0 or 1, sixteen in all, and takes the first
        // twelve: 0, 1, 3, 4, 9, 10, 12, 13, 27, 28, 30, 31. An attribute that is all different
        // needs three values, and three distinct cards cannot be alike in every attribute.
        int[] arrTable = Enumerable.Range(0, 81).Where(n => n % 3 < 2 && n / 3 % 3 < 2 && n / 9 % 3 < 2 && n / 27 < 2).Take(12).ToArray();
        // Index 0 and a deck that starts with the twelve, followed by the other 69 in rising
        // order, so the next twelve draws deal exactly those cards.
        cEngine.SetCurIndex(0);
        cEngine.SetRemainOrder(string.Join(",", arrTable.Concat(Enumerable.Range(0, 81).Except(arrTable))));
        for (int i = 0; i < 12; i++)
        {
            cEngine.arrCurCardInfo[i] = new Dict.CardInfo(cEngine.GetNextCardInfo());
        }
    }

    [Fact]
    public void JudgeSetWantsEachAttributeAllSameOrAllDifferent()
    {
        GameEngine cEngine = NewEngine(0);
        // In the first only count differs, as 0, 1, 2, and in the second every attribute differs.
        // In the third and fourth, colour is 0, 0, 1 and 0, 1, 1: two alike and one not.
        Assert.True(cEngine.JudgeSet(new[] { CardOf(0, 0, 1, 2), CardOf(0, 1, 1, 2), CardOf(0, 2, 1, 2) }));
        Assert.True(cEngine.JudgeSet(new[] { CardOf(0, 0, 0, 0), CardOf(1, 1, 1, 1), CardOf(2, 2, 2, 2) }));
        Assert.False(cEngine.JudgeSet(new[] { CardOf(0, 0, 0, 0), CardOf(0, 1, 1, 1), CardOf(1, 2, 2, 2) }));
        Assert.False(cEngine.JudgeSet(new[] { CardOf(0, 0, 0, 0), CardOf(1, 1, 1, 1), CardOf(1, 2, 2, 2) }));
    }

    [Fact]
    public void CalSetCardFindsTheSetOnTheTable()
    {
        GameEngine cEngine = NewEngine(0);
        DealNoSet(cEngine);
        byte[] arrA = cEngine.arrCurCardInfo[0].m_byCodition;
        byte[] arrB = cEngine.arrCurCardInfo[1].m_byCodition;
        // For each attribute the third card repeats a shared value or takes the one value left,
        // since 0 + 1 + 2 = 3. Places 0 and 1 hold cards 0 and 1, which differ only in shading 0
        // and 1, so the third has shading 2 and is card 2.
        int[] arrThird = Enumerable.Range(0, 4).Select(i => arrA[i] == arrB[i] ? arrA[i] : 3 - arrA[i] - arrB[i]).ToArray();
        // Card 2 makes a set only with cards 0 and 1, because with any other table card some
        // attribute would need a value 2 it cannot have. So places 0, 1 and 11 are the one set.
        cEngine.arrCurCardInfo[11] = new Dict.CardInfo(CardOf(arrThird[0], arrThird[1], arrThird[2], arrThird[3]));

        bool bRenew = false;
        cEngine.calSetCard(ref bRenew);

        // A found set leaves the table as it is.
        Assert.False(bRenew);
        Assert.Contains(11, cEngine.arrSetCardsIndex);
        Assert.True(cEngine.JudgeSet(cEngine.arrSetCardsIndex.Select(i => cEngine.arrCurCardInfo[i]).ToArray()));
    }

    [Fact]
    public void CalSetCardWithoutASetReshufflesTheTableBackOnlyWhileTheDeckHasCards()
    {
        GameEngine cEngine = NewEngine(0);
        DealNoSet(cEngine);
        bool bRenew = false;
        cEngine.calSetCard(ref bRenew);
        // With no set and cards left to draw, the twelve table cards go back and the full deck of
        // 81 is reshuffled.
        Assert.True(bRenew);
        Assert.Equal(81, cEngine.GetRemainCount());
        Assert.Equal(Enumerable.Range(0, 81), Deck(cEngine).OrderBy(n => n));

        DealNoSet(cEngine);
        // Index 81 marks the deck as drawn through.
        cEngine.SetCurIndex(81);
        bRenew = false;
        cEngine.calSetCard(ref bRenew);
        Assert.False(bRenew);
        Assert.Equal(0, cEngine.GetRemainCount());
        // -1 in the first slot is how the engine reports no set.
        Assert.Equal(-1, cEngine.arrSetCardsIndex[0]);

        // In the timed game the deck has started over, fewer than twelve cards in.
        cEngine = NewEngine(2);
        DealNoSet(cEngine);
        // Twelve dealt plus 69 makes 81 draws.
        Draw(cEngine, 69);
        bRenew = false;
        cEngine.calSetCard(ref bRenew);
        Assert.True(bRenew);
        // Unlike the normal game at index 81 above, the timed game puts the table back and refills
        // to 81.
        Assert.Equal(81, cEngine.GetRemainCount());
    }

    [Fact]
    public void ShuffleCardHoldsEachCardOnce()
    {
        GameEngine cEngine = NewEngine(0);
        cEngine.ShuffleCard();
        Assert.Equal(Enumerable.Range(0, 81), Deck(cEngine).OrderBy(n => n));
    }

    [Fact]
    public void ShuffleCardEasyHoldsOneColourOnceInEachThird()
    {
        GameEngine cEngine = NewEngine(1);
        cEngine.ShuffleCardEasy();
        int[] arrDeck = Deck(cEngine);
        // Each colour owns 27 consecutive numbers, so card 40, for one, is colour 1 and owns 27 to
        // 53.
        int nColour = arrDeck[0] / 27;
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(Enumerable.Range(nColour * 27, 27), arrDeck.Skip(i * 27).Take(27).OrderBy(n => n));
        }
    }

    [Fact]
    public void GetNextCardInfoEasySkipsACardOnTheTableAndKeepsItInTheDeck()
    {
        GameEngine cEngine = NewEngine(1);
        cEngine.ShuffleCardEasy();
        int[] arrDeck = Deck(cEngine);
        // The deck's first card is put on the table at place 4.
        cEngine.arrCurCardInfo[4] = new Dict.CardInfo(cEngine.GetCardInfo(arrDeck[0]));

        // The easy draw passes over a card already on the table and takes the next one.
        Assert.Equal(arrDeck[1], cEngine.GetNextCardInfoEasy().nNumber);
        Assert.Equal(arrDeck[0], Deck(cEngine)[0]);
    }

    [Fact]
    public void DeckRunsOutInTheNormalGameAndStartsOverInTheTimedOne()
    {
        GameEngine cEngine = NewEngine(0);
        cEngine.ShuffleCard();
        // 81 draws empty the normal deck.
        Draw(cEngine, 81);
        Assert.Equal(0, cEngine.GetRemainCount());

        cEngine = NewEngine(2);
        cEngine.ShuffleCard();
        int nFirst = Deck(cEngine)[0];
        Draw(cEngine, 80);
        // In the timed game the 81st draw gives the card that was first after the shuffle, and the
        // count shows 80 still to come.
        Assert.Equal(nFirst, cEngine.GetNextCardInfo().nNumber);
        Assert.Equal(80, cEngine.GetRemainCount());
    }

    [Fact]
    public void RemainOrderGivesBackTheSameDeck()
    {
        GameEngine cSaved = NewEngine(0);
        cSaved.ShuffleCard();
        Draw(cSaved, 20);

        GameEngine cLoaded = NewEngine(0);
        // Only the index and the order string are carried over, which is what a saved game holds.
        cLoaded.SetCurIndex(cSaved.GetCurIndex());
        cLoaded.SetRemainOrder(cSaved.GetRemainOrder());

        Assert.Equal(cSaved.GetRemainOrder(), cLoaded.GetRemainOrder());
        Assert.Equal(cSaved.GetNextCardInfo().nNumber, cLoaded.GetNextCardInfo().nNumber);

        // The whole deck drawn: nothing is left to save, and nothing comes back.
        Draw(cSaved, 60);
        // 20 draws, one more at the assert and then 60 make 81 draws in all.
        cLoaded.SetCurIndex(cSaved.GetCurIndex());
        cLoaded.SetRemainOrder(cSaved.GetRemainOrder());
        Assert.Equal(0, cLoaded.GetRemainCount());
    }
}
