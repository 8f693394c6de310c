using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the card dictionary from the 81 card sprites, then opens the lobby.
/// </summary>
public class Loading : MonoBehaviour
{
    public static Dict dictData;

    public Sprite[] arrCardSprite;

    void Start()
    {
        dictData = new Dict(arrCardSprite);
        SceneManager.LoadScene("Lobby");
    }
}
