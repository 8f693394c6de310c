/*
 * Plays the built game through text commands (press a named button, tap a table place, wait some
 * seconds, esc) and then checks the engine, the current scene name and PlayerPrefs. Each test
 * starts in the lobby with empty prefs, so scores, saved games and records begin from nothing.
 * cGameEngine is looked up by name on every use, so it is the engine of the scene now open. Sets
 * come from the engine's own arrSetCardsIndex and wrong triples from JudgeSet, so no test depends
 * on the shuffle. The last test runs the program as a child process, feeds it commands on standard
 * input and reads the prefs file it leaves.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each part of the game, played with the example's commands on its scenes.
/// </summary>
public class GameplayTests : PlayTest
{
    /// <summary>
    /// The first three places on the table that are no set.
    /// </summary>
    private static int[] WrongThree()
    {
        GameEngine cEngine = cGameEngine;
        // The outer loop has no bound of its own, yet it always returns. Two cards complete a set
        // with only one third card, so among twelve distinct cards places 0 and 1 already fail
        // with at least nine others.
        for (int i = 0; ; i++)
        {
            for (int j = i + 1; j < 12; j++)
            {
                for (int k = j + 1; k < 12; k++)
                {
                    if (!cEngine.JudgeSet(new[] { cEngine.arrCurCardInfo[i], cEngine.arrCurCardInfo[j], cEngine.arrCurCardInfo[k] }))
                    {
                        return new[] { i, j, k };
                    }
                }
            }
        }
    }

    [Fact]
    public void LoadingOpensTheLobbyWithTheCards()
    {
        Assert.Equal("Lobby", PlayerLoop.strScene);
        Assert.Equal(Enumerable.Range(0, 81), Loading.dictData.arrAllCardInfo.Select(c => c.nNumber));
        Assert.All(Loading.dictData.arrAllCardInfo, c => Assert.NotNull(c.CardSprite));
    }

    [Fact]
    public void NormalGameScoresASetAndChargesAWrongThree()
    {
        // The tap right after start comes while the cards are still moving in, so it selects
        // nothing.
        Do("press btStart0", "tap 0");
        Assert.Equal(0, cGameEngine.GetSelectsCardCount());
        Do("wait 1.5");
        // After 1.5 seconds every card has reached its goal height, and taps count.
        Assert.All(Program.Cards(), c => Assert.Equal(c.GoalPos.y, c.transform.position.y));
        Do("tap 0");
        Assert.Equal(0, cGameEngine.arrSelectCardsIndex[0]);
        // A second tap on a selected place clears it.
        Do("tap 0");
        Assert.Equal(0, cGameEngine.GetSelectsCardCount());

        int[] arrWrong = WrongThree();
        TapAll(arrWrong);
        // A wrong three scores nothing, counts one miss and clears the selection.
        Assert.Equal(0, cGameEngine.nScore);
        Assert.Equal(1, cGameEngine.nWrong);
        Assert.Equal(0, cGameEngine.GetSelectsCardCount());
        Assert.Equal(3, Program.Cards().Count(c => c.bWrong));
        // The three cards show as wrong for about a second: still marked at 0.9 and cleared by
        // 1.1.
        Do("wait 0.9");
        Assert.Equal(3, Program.Cards().Count(c => c.bWrong));
        Do("wait 0.2");
        Assert.Equal(0, Program.Cards().Count(c => c.bWrong));

        // The array is copied so the places stay fixed whatever the engine writes to it as the
        // taps go through.
        int[] arrSet = (int[])cGameEngine.arrSetCardsIndex.Clone();
        int[] arrOld = arrSet.Select(i => cGameEngine.arrCurCardInfo[i].nNumber).ToArray();
        TapAll(arrSet);
        Assert.Equal(100, cGameEngine.nScore);
        // 81 less the 12 dealt and the 3 drawn to refill the set's places leaves 66.
        Assert.Equal(66, cGameEngine.GetRemainCount());
        // Each of the three places now holds a new card.
        Assert.Empty(arrSet.Select(i => cGameEngine.arrCurCardInfo[i].nNumber).Intersect(arrOld));

        Do("wait 1.5");
        TapAll(WrongThree());
        // A wrong three after a set costs 10, so 100 falls to 90.
        Assert.Equal(90, cGameEngine.nScore);
    }

    [Fact]
    public void EasyGameDealsNineDifferentCardsOfOneColour()
    {
        Do("press btStart1", "wait 0.1");
        Card[] arrCard = Program.Cards();
        Assert.Equal(9, arrCard.Length);
        Assert.Equal(9, arrCard.Select(c => c.m_cCardInfo.nNumber).Distinct().Count());
        // m_byCodition[0] is the colour, and all nine cards share one value.
        Assert.Single(arrCard.Select(c => c.m_cCardInfo.m_byCodition[0]).Distinct());
    }

    [Fact]
    public void TimedGamesEndWhenTheirTimeRunsOut()
    {
        // btStart2 opens the timed game, which is still on at 179 seconds and over by 181, with
        // 180 seconds recorded.
        Do("press btStart2", "wait 179");
        Assert.Equal("TimeLimit", PlayerLoop.strScene);
        Do("wait 2");
        Assert.Equal("GameResult", PlayerLoop.strScene);
        Assert.Equal(180f, PlayerPrefs.GetFloat("LastTime"));

        // btStart3 opens the easy timed game, which ends at 90 seconds.
        Do("press btMainMenu", "press btStart3", "wait 89");
        Assert.Equal("TimeLimitEasy", PlayerLoop.strScene);
        Do("wait 2");
        Assert.Equal("GameResult", PlayerLoop.strScene);
        Assert.Equal(90f, PlayerPrefs.GetFloat("LastTime"));
    }

    [Fact]
    public void EmptyDeckWithNoSetLeftOpensTheResultAndFinishesTheSave()
    {
        Do("press btStart0", "wait 1.5");
        // Each round takes the set the engine found and waits for the refill. The loop stops when
        // the scene leaves Game; 100 rounds is a ceiling well above the 27 sets a deck of 81 can
        // give.
        for (int i = 0; i < 100 && PlayerLoop.strScene == "Game"; i++)
        {
            TapSet();
            Do("wait 1.5");
        }
        Assert.Equal("GameResult", PlayerLoop.strScene);
        Assert.True(PlayerPrefs.GetInt("LastScore") > 0);
        // -1 in continueScore marks that no game is left to continue.
        Assert.Equal(-1, PlayerPrefs.GetInt("continueScore"));
    }

    [Fact]
    public void HintShowsAfterTwentySecondsAndGlowsOneCardOfTheSet()
    {
        // At 19.5 seconds the hint is not yet offered, and the press counts nothing.
        Do("press btStart0", "wait 19.5", "press btHint");
        Assert.Equal(0, cGameEngine.nHints);
        Do("wait 0.6", "press btHint");
        Assert.Equal(1, cGameEngine.nHints);
        // The glow is told by the red channel, 231 of 255. Exactly one card has it, and that card
        // is in the found set.
        Card cGlowing = Assert.Single(Program.Cards(), c => c.GetComponent<SpriteRenderer>().color.r == 231 / 255.0f);
        Assert.Contains(cGlowing.nPlaceIndex, cGameEngine.arrSetCardsIndex);

        TapSet();
        // With one hint used the set scores 10, where the normal game test scores 100 without one.
        Assert.Equal(10, cGameEngine.nScore);

        // A saved timed game with the sets 0, 1, 2 and 3, 4, 5 on the table: the hint glows in the
        // first, the player finds the second, and no card keeps the glow.
        int[] arrTable = { 0, 1, 2, 3, 4, 5, 9, 10, 11, 12, 13, 14 };
        Do("esc", "press btMainMenu");
        // The TLN keys hold the saved timed game that btContinue2 loads: score, time, delta, index
        // 12 for twelve cards dealt, the table's card numbers, and the other 69 as the deck.
        PlayerPrefs.SetInt("continueScoreTLN", 0);
        PlayerPrefs.SetFloat("continueTimeTLN", 100f);
        PlayerPrefs.SetFloat("continueDeltaTLN", 20f);
        PlayerPrefs.SetInt("continueCurIndexTLN", 12);
        PlayerPrefs.SetString("continueCurNumbersTLN", string.Join(",", arrTable));
        PlayerPrefs.SetString("continueRemainOrderTLN", string.Join(",", Enumerable.Range(0, 81).Except(arrTable)));
        Do("press btContinue2", "press btHint");
        Assert.Single(Program.Cards(), c => c.GetComponent<SpriteRenderer>().color.r == 231 / 255.0f);
        // Places 3, 4 and 5 hold cards 3, 4 and 5, which differ only in shading.
        TapAll(new[] { 3, 4, 5 });
        Assert.Equal(10, cGameEngine.nScore);
        // Every card is back to plain white.
        Assert.All(Program.Cards(), c => Assert.Equal(new Color(1, 1, 1, 1), c.GetComponent<SpriteRenderer>().color));
    }

    [Fact]
    public void PauseStopsTheGameUntilResumedAndTheHowtoPanelOpensAndCloses()
    {
        Do("press btStart0", "wait 1.5", "esc");
        Assert.NotNull(GameObject.Find("plPaused"));
        // Pausing stops the music.
        Assert.False(Find<AudioSource>("GameObject").isPlaying);
        float fTime = cGameEngine.fTimeSpan;
        // While paused, a tap selects nothing and the game clock, fTimeSpan, stays where it was.
        Do("tap 0", "wait 1");
        Assert.Equal(0, cGameEngine.GetSelectsCardCount());
        Assert.Equal(fTime, cGameEngine.fTimeSpan);

        Do("press btResume");
        Assert.Null(GameObject.Find("plPaused"));
        Assert.True(Find<AudioSource>("GameObject").isPlaying);
        Do("tap 0");
        Assert.Equal(1, cGameEngine.GetSelectsCardCount());

        Do("press btHowto");
        Assert.NotNull(GameObject.Find("plHowto"));
        // The howto panel pauses the engine while it is open, and closing it resumes play.
        Assert.True(cGameEngine.bISPaused);
        Do("press btHowtoExit");
        Assert.Null(GameObject.Find("plHowto"));
        Assert.False(cGameEngine.bISPaused);
    }

    [Fact]
    public void MainMenuSavesTheGameAndContinueRestoresIt()
    {
        Do("press btStart0", "wait 1.5");
        TapSet();
        // The wait lets the refill settle, so the table saved is the one read next.
        Do("wait 1.5");
        string strCards = cGameEngine.GetCurCardNumber();
        string strDeck = cGameEngine.GetRemainOrder();

        Do("esc", "press btMainMenu");
        Assert.Equal("Lobby", PlayerLoop.strScene);
        // btContinue0 restores the normal game from what the main menu saved.
        Do("press btContinue0", "wait 0.1");

        Assert.Equal(strCards, cGameEngine.GetCurCardNumber());
        Assert.Equal(strDeck, cGameEngine.GetRemainOrder());
        Assert.Equal(100, cGameEngine.nScore);
    }

    [Fact]
    public void ResultKeepsTheHighScorePerModeAndTheFiveLatestRecords()
    {
        Lobby.nGameMode = 0;
        // Six results are played in mode 0, each by loading the result scene with LastScore set.
        foreach (int nScore in new[] { 50, 120, 80, 30, 70, 60 })
        {
            PlayerPrefs.SetInt("LastScore", nScore);
            SceneManager.LoadScene("GameResult");
            Do("wait 0.1");
        }
        // Each record is comma-separated with the score second, and high1 keeps the best of mode
        // 0.
        Assert.Equal("120", PlayerPrefs.GetString("high1").Split(',')[1]);
        // Five records are kept, oldest first: the 50 of the first game is dropped and the rest
        // stay in the order played.
        Assert.Equal(new[] { "120", "80", "30", "70", "60" }, Enumerable.Range(1, 5).Select(i => PlayerPrefs.GetString("lastest" + i).Split(',')[1]));

        Lobby.nGameMode = 1;
        PlayerPrefs.SetInt("LastScore", 10);
        SceneManager.LoadScene("GameResult");
        Do("wait 0.1");
        // Mode 1 writes high2, the mode plus one, and leaves high1 as it was.
        Assert.Equal("10", PlayerPrefs.GetString("high2").Split(',')[1]);
        Assert.Equal("120", PlayerPrefs.GetString("high1").Split(',')[1]);

        Do("press btReplay");
        // Replay opens the scene of the current mode, and mode 1's is GameEasy.
        Assert.Equal("GameEasy", PlayerLoop.strScene);
    }

    [Fact]
    public void BannerShowsAfterFortySeconds()
    {
        Do("press btStart0", "wait 39");
        admob cAd = Find<admob>("GameObject");
        // There is no banner at 39 seconds; by 40.5 it exists and is shown.
        Assert.Null(cAd.bannerView);
        Do("wait 1.5");
        Assert.True(cAd.bannerView.bShown);
    }

    [Fact]
    public void MusicPlaysOneClipAfterAnotherAndTheInterstitialIsLoaded()
    {
        Do("press btStart0", "wait 0.1");
        Assert.True(Find<admob>("GameObject").interAd.IsLoaded());
        AudioSource cSource = Find<AudioSource>("GameObject");
        AudioClip clipFirst = cSource.clip;
        Assert.True(cSource.isPlaying);
        Assert.Contains(clipFirst, Lobby.arrClipBGM);

        // InvariantCulture keeps the decimal point a dot whatever the machine's culture, as the
        // other wait commands write it. Waiting past the clip's length shows that the next clip
        // has started.
        Do("wait " + (clipFirst.length + 0.5f).ToString(CultureInfo.InvariantCulture));
        Assert.True(cSource.isPlaying);
        Assert.NotSame(clipFirst, cSource.clip);
    }

    [Fact]
    public void ExitSavesTheGameThenEndsTheProcess()
    {
        // The child process gets a fresh prefs file of its own, so it neither shares the tests'
        // prefs nor leaves them changed.
        string strPrefs = Path.Combine(Path.GetTempPath(), "playerprefs-exit-" + Guid.NewGuid() + ".txt");
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        psi.Environment["PLAYERPREFS_PATH"] = strPrefs;
        using (Process process = Process.Start(psi))
        {
            // Standard output is read in the background so the child never stalls on a full output
            // pipe.
            process.StandardOutput.ReadToEndAsync();
            // Standard input stays open: only the exit button can end the process.
            process.StandardInput.Write("press btStart0\nwait 2\nesc\npress btExit\n");
            process.StandardInput.Flush();
            // The process has up to 60 seconds to end by itself.
            Assert.True(process.WaitForExit(60000));
        }
        string[] arrLine = File.ReadAllLines(strPrefs);
        File.Delete(strPrefs);
        // Each prefs line is a key, a type letter and a value separated by tabs, and the saved
        // score is 0 since no set was taken.
        Assert.Contains("continueScore\ti\t0", arrLine);
        // The third field of continueCurNumbers lists the twelve cards on the table.
        Assert.Equal(12, arrLine.Single(s => s.StartsWith("continueCurNumbers\t")).Split('\t')[2].Split(',').Length);
    }
}
