using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: opens Loading, runs frames of 1/30 s and takes a player's commands on
/// standard input, one a line (tap N, press NAME, esc, wait S); after each it prints the screen.
/// </summary>
public static class Program
{
    public const float fFrameTime = 1.0f / 30.0f;

    public static void Main()
    {
        Start();
        Console.Write(Screen());
        string strLine;
        while ((strLine = Console.ReadLine()) != null)
        {
            Run(strLine);
            Console.Write(Screen());
        }
    }

    /// <summary>
    /// Registers the scenes and opens Loading, which opens the lobby.
    /// </summary>
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("Loading");
        for (int i = 0; i < 3; i++)
        {
            PlayerLoop.RunFrame(fFrameTime);
        }
    }

    /// <summary>
    /// Takes one command, then runs its frame; wait S runs S seconds of frames. A scene that these
    /// open gets its first frame too, as Unity shows it only after that.
    /// </summary>
    public static void Run(string strCommand)
    {
        string strScene = PlayerLoop.strScene;
        string[] arrWord = strCommand.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string strArg = arrWord.Length > 1 ? arrWord[1] : "";
        Action fnInput = null;
        int nFrames = 1;
        switch (arrWord.FirstOrDefault())
        {
            case "tap":
                fnInput = () => Tap(strArg);
                break;
            case "press":
                fnInput = () => Press(strArg);
                break;
            case "esc":
                PlayerLoop.PressKey(KeyCode.Escape);
                break;
            case "wait":
                float.TryParse(strArg, NumberStyles.Float, CultureInfo.InvariantCulture, out float fSeconds);
                nFrames = Math.Max(1, (int)Math.Round(fSeconds / fFrameTime));
                break;
            default:
                Console.WriteLine("commands: tap N, press NAME, esc, wait S");
                break;
        }
        PlayerLoop.RunFrame(fFrameTime, fnInput);
        for (int i = 1; i < nFrames; i++)
        {
            PlayerLoop.RunFrame(fFrameTime);
        }
        if (PlayerLoop.strScene != strScene)
        {
            PlayerLoop.RunFrame(fFrameTime);
        }
    }

    /// <summary>
    /// A click on the card at a place: Unity calls its OnMouseDown.
    /// </summary>
    private static void Tap(string strPlace)
    {
        Card cCard = Cards().FirstOrDefault(c => c.nPlaceIndex.ToString() == strPlace);
        if (cCard == null)
        {
            Console.WriteLine("no card at place " + strPlace);
            return;
        }
        cCard.OnMouseDown();
    }

    /// <summary>
    /// Only a button whose object is active is on screen and can be pressed.
    /// </summary>
    private static void Press(string strName)
    {
        if (Scenes.dictButton.TryGetValue(strName, out var button) && button.go.activeInHierarchy)
        {
            button.fnClick();
            return;
        }
        Console.WriteLine("no button " + strName + " on screen");
    }

    public static Card[] Cards()
    {
        return GameObject.FindGameObjectsWithTag("Card").Select(go => go.GetComponent<Card>()).OrderBy(c => c.nPlaceIndex).ToArray();
    }

    public static string Screen()
    {
        GameObject[] arrShown = PlayerLoop.arrSceneObject.Where(go => go.activeInHierarchy).ToArray();
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("=== " + PlayerLoop.strScene + " ===");
        sb.AppendLine(string.Join("  ", arrShown.Select(go => go.GetComponent<Text>()).Where(t => t != null).Select(t => t.gameObject.name + " " + t.text)));
        foreach (Card cCard in Cards())
        {
            byte[] arrAttr = cCard.m_cCardInfo.m_byCodition;
            sb.AppendFormat("card {0,2}: #{1,-2} colour {2} count {3} symbol {4} shading {5}", cCard.nPlaceIndex, cCard.m_cCardInfo.nNumber, arrAttr[0], arrAttr[1], arrAttr[2], arrAttr[3]);
            if (!At(cCard.gameObject, cCard.GoalPos))
            {
                sb.Append(" moving");
            }
            if (arrShown.Any(go => go.name == "Select(Clone)" && At(go, cCard.GoalPos)))
            {
                sb.Append(" selected");
            }
            if (arrShown.Any(go => go.name == "Wrong(Clone)" && At(go, cCard.GoalPos)))
            {
                sb.Append(" wrong");
            }
            // 231 / 255 is the red of the hint's glow colour.
            if (cCard.GetComponent<SpriteRenderer>().color.r == 231 / 255.0f)
            {
                sb.Append(" glowing");
            }
            sb.AppendLine();
        }
        sb.AppendLine("panels: " + string.Join(" ", arrShown.Where(go => go.name.StartsWith("pl") || go.name == "Panel").Select(go => go.name)));
        sb.AppendLine("buttons: " + string.Join(" ", Scenes.dictButton.Where(kv => kv.Value.go.activeInHierarchy).Select(kv => kv.Key)));
        if (arrShown.Any(go => go.GetComponent<admob>()?.bannerView?.bShown == true))
        {
            sb.AppendLine("banner: placeholder ad");
        }
        foreach (AudioSource cSource in arrShown.Select(go => go.GetComponent<AudioSource>()).Where(c => c != null))
        {
            if (cSource.isPlaying)
            {
                sb.AppendLine("music: " + cSource.clip.name);
            }
            if (cSource.arrOneShot.Count > 0)
            {
                sb.AppendLine("effects: " + string.Join(" ", cSource.arrOneShot.Select(c => c.name)));
                cSource.arrOneShot.Clear();
            }
        }
        return sb.ToString();
    }

    private static bool At(GameObject go, Vector3 pos)
    {
        return go.transform.position.x == pos.x && go.transform.position.y == pos.y;
    }
}
