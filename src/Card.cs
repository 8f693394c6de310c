/*
 * Drives one on-screen card: it glides from its spawn point to GoalPos, draws the sprite from
 * m_cCardInfo, toggles a selection overlay when clicked and shows a wrong overlay for one second
 * when bWrong is set. Clicks go to the scene's GameEngine, which also gates them through its pause
 * flag and selected-card count.
 */
using UnityEngine;

public class Card : MonoBehaviour
{
    public Dict.CardInfo m_cCardInfo = new Dict.CardInfo();

    public int nPlaceIndex;

    private bool bOnMove = true;
    public Vector3 GoalPos;
    private float fMovementX;
    private float fMovementY;

    bool bOnSelect;

    GameEngine cGameEngine;

    public GameObject pfSelect;
    public GameObject pfWrong;

    private GameObject spSelect;
    private GameObject spWrong;

    public bool bWrong;
    float fWrongTime;
    // Use this for initialization
    void Start()
    {
        // GoalPos and m_cCardInfo must already be assigned here, since the sprite and the travel
        // offset are read only once.
        GetComponent<SpriteRenderer>().sprite = m_cCardInfo.CardSprite;

        fMovementX = GoalPos.x - transform.position.x;
        fMovementY = GoalPos.y - transform.position.y;

        cGameEngine = GameObject.Find("GameObject").GetComponent<GameEngine>();

        spSelect = Instantiate(pfSelect);
        spWrong = Instantiate(pfWrong);
        spSelect.SetActive(false);
        spWrong.SetActive(false);

        spSelect.transform.position = GoalPos;
        spWrong.transform.position = GoalPos;
    }

    // Update is called once per frame
    void Update()
    {
        if (cGameEngine.bISPaused == true)
            return;

        // Each unpaused frame adds a fortieth of the offset measured in Start, so the trip takes
        // about 40 frames; the card snaps to GoalPos once x and y are both at or past it.
        if (transform.position.x >= GoalPos.x)
            if (transform.position.y >= GoalPos.y)
            {
                transform.position = GoalPos;
                bOnMove = false;
            }
        if (bOnMove == true)
            transform.position += new Vector3(fMovementX/40, fMovementY/40, 0);

        if(bWrong == true)
        {
            fWrongTime += Time.deltaTime;
            spWrong.SetActive(true);
            if (fWrongTime >= 1)
            {
                fWrongTime = 0;
                spWrong.SetActive(false);
                bWrong = false;
            }
        }
    }

    public void OnMouseDown()
    {
        if (cGameEngine.bISPaused == true)
            return;

        if (bOnMove == true)
            return;

        // While three or more cards count as selected, every click is ignored, so none can be
        // deselected either.
        if (cGameEngine.GetSelectsCardCount() >= 3)
            return;

        Select();
        cGameEngine.SelectCard(nPlaceIndex);
    }

    public void Select()
    {
        if (bOnSelect == false)
        {
            bOnSelect = true;
            GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            spSelect.SetActive(true);
        }
        else
        {
            bOnSelect = false;
            GetComponent<SpriteRenderer>().color = new Color(256, 256, 256, 1f);
            spSelect.SetActive(false);
        }
    }

    /// <summary>
    /// The overlays are separate scene objects, so they are removed along with the card.
    /// </summary>
    void OnDestroy()
    {
        Destroy(spSelect);
        Destroy(spWrong);
    }
}
