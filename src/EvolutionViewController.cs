/*
 * Shows an evolution progress screen as a vertical scroll list with one row per level reported by
 * CharacterManager. An EVOLUTION_END event stores the level and path, turns the panel on and
 * starts InitScrollViewCoroutine. That coroutine builds one row container per frame and starts
 * InitScrollViewItemCoroutine for each item, which clones a prefab one frame later and sets it up
 * for its state constant. Rows up to the current level are revealed in the path's column, the
 * newest ones animated and later ones closed. After a delay, or after a path button click at level
 * 6, the view raises PLAY with levelPath; a PLAY event slides the panel away and destroys the
 * rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
/// <summary>
/// Implements IBGEventListener so BGEventHandler can deliver the two subscribed events to OnEvent;
/// this class both listens for PLAY and raises it.
/// </summary>
public class EvolutionViewController : MonoBehaviour, IBGEventListener
{
    // state
    private const int STATE_CLOSED = 101;
    /// <summary>
    /// Item state ids passed to InitScrollViewItemCoroutine to choose which children to hide, which
    /// sprite to load and which tweens to run. The numbers only need to be distinct. STATE_CLOSED,
    /// above, has no case in that switch, so a closed item is only cloned and positioned.
    /// </summary>
    private const int STATE_CHARACTER_CLOSED = 102;
    private const int STATE_CHARACTER = 103;
    private const int STATE_DEFAULT = 104;
    private const int STATE_SELECT_01 = 105;
    private const int STATE_SELECT_02 = 106;
    private const int STATE_SELECT_03 = 107;
    private const int STATE_SELECT_01_ANIM = 112;
    private const int STATE_SELECT_02_ANIM = 113;
    private const int STATE_SELECT_03_ANIM = 114;
    private const int STATE_CHARACTER_LAST = 108;
    private const int STATE_CHARACTER_ANIM_1 = 109;
    private const int STATE_CHARACTER_ANIM_2 = 110;
    /// <summary>
    /// The three button states differ only in the fixed sprite key they load and the path number,
    /// 1, 2 or 3, that their listener passes to OnClick.
    /// </summary>
    private const int STATE_CHARACTER_BUTTON_1 = 119;
    private const int STATE_CHARACTER_BUTTON_2 = 120;
    private const int STATE_CHARACTER_BUTTON_3 = 121;
    private const int STATE_SELECT = 111;
    /// <summary>
    /// The SELECTED states keep one of the first three children visible, child 0, 1 or 2 for path
    /// 1, 2 or 3, and load no sprite.
    /// </summary>
    private const int STATE_SELECTED_01 = 125;
    private const int STATE_SELECTED_02 = 126;
    private const int STATE_SELECTED_03 = 127;
    // config
    private const string CHARACTER_ELK = "elk";
    /// <summary>
    /// Together with the elk key above, these are sprite keys for ResourceManager.GetSprite, used
    /// only by the path buttons before a choice: elk for path 1, shark for path 2, cat for path 3.
    /// </summary>
    private const string CHARACTER_SHARK = "shark";
    private const string CHARACTER_CAT = "cat";

    /// <summary>
    /// Parent of every row container. Its RectTransform height grows as rows are added, and
    /// AutoScroll tweens its position to bring the current level into view.
    /// </summary>
    public GameObject scrollViewContent;
    /// <summary>
    /// Empty row prefab. Each level gets one clone, and row 6 gets a second one when the level is
    /// past 6.
    /// </summary>
    public GameObject itemContainer;
    /// <summary>
    /// Character slot prefab. InitScrollViewItemCoroutine reaches its children by index 0 to 3, so
    /// the child order in the prefab has to match.
    /// </summary>
    public GameObject itemCharacter;
    public GameObject itemClosed;
    public GameObject itemEvolution;
    public GameObject itemSelect;
    public GameObject itemSelectClosed;
    public GameObject itemClosedLast;
    /// <summary>
    /// Prefab for the row where the path splits. The states used with it here reach children 0 to 2
    /// by index.
    /// </summary>
    public GameObject itemEvolutionSelect;
    /// <summary>
    /// Needs a Button on its root, for the click listener, and an Image on child 2, for the sprite.
    /// </summary>
    public GameObject itemCharacterButton;
    /// <summary>
    /// Panel that is switched on and slid. Hide tweens its y to -1800 before it is switched off.
    /// </summary>
    public RectTransform evolutionRect;
    // data
    private List<GameObject> itemContainers;
    /// <summary>
    /// Cached in Start, so Start has to run before the first build.
    /// </summary>
    private RectTransform contentRect;
    /// <summary>
    /// Holds the y just below the current level's row when the level is above 2. AutoScroll copies
    /// it, but every branch that scrolls replaces the y, so the target comes from the level alone.
    /// </summary>
    private Vector2 contentPos;
    private Vector2 scrollPos;
    /// <summary>
    /// Current level index from EvolutionData. The build compares it with the loop index i to
    /// decide which rows are revealed, animated or closed.
    /// </summary>
    private int level;
    /// <summary>
    /// 0 until a path is set, then 1, 2 or 3 for the left, centre or right column. Paths 2 and 3
    /// read character rows offset by 4 and 8. OnClick only acts while this is 0, and
    /// SwitchViewCoroutine sends it with PLAY.
    /// </summary>
    private int levelPath;
    // Start is called before the first frame update
    private void Start()
    {
        // Subscribing in Start means events raised before this object's Start has run are not
        // received.
        BGEventHandler.Instance.Subscribe(this, Event.EVOLUTION_END);
        BGEventHandler.Instance.Subscribe(this, Event.PLAY);
        // content
        contentRect = scrollViewContent.GetComponent<RectTransform>();
        // Stays zero unless the build reaches the current level's row with the level above 2.
        contentPos = Vector2.zero;
        // 0 means no path yet. Each EVOLUTION_END overwrites this from its data.
        levelPath = 0;
        // hide evolutionView
        evolutionRect.gameObject.SetActive(false);
    }
    private void Update()
    {
    }
    /// <summary>
    /// Slides the view down out of sight over half a second and turns it off when the tween ends.
    /// The rows are destroyed at once, not after the slide. itemContainers must already exist,
    /// which means Show has run at least once before a PLAY event arrives.
    /// </summary>
    private void Hide()
    {
        // startSwipeUp
        float posY = -1800f;
        // Resetting to zero first makes the slide start from the rest position even if an earlier
        // tween left the panel elsewhere.
        evolutionRect.anchoredPosition = Vector2.zero;
        evolutionRect.DOAnchorPosY(posY, 0.5f).SetEase(Ease.OutCirc).OnComplete(OnHideCallback);
        // The list is not cleared, only its objects are destroyed, so it holds references to
        // destroyed rows until the next build replaces it.
        for (int i = 0; i < itemContainers.Count; i++)
        {
            Destroy(itemContainers[i]);
        }

    }
    /// <summary>
    /// Handles only the two subscribed ids; any other id falls through both checks and is ignored.
    /// </summary>
    public void OnEvent(BGEvent e)
    {
        if (e.id == Event.EVOLUTION_END)
        {
            // EVOLUTION_END must carry EvolutionData. Any other payload makes this cast throw.
            EvolutionData data = (EvolutionData)e.data;
            // Both values are stored before Show, because the build coroutine reads them again for
            // every row.
            level = data.level;
            levelPath = data.levelPath;
            Show();
        }
        else if (e.id == Event.PLAY)
        {
            Hide();
        }
    }
    /// <summary>
    /// Turns the panel on, places it at rest and starts the row build. It returns at once, and the
    /// rows appear over the following frames.
    /// </summary>
    private void Show()
    {
        // show evolutionView
        evolutionRect.gameObject.SetActive(true);
        // startSwipeDown
        evolutionRect.anchoredPosition = Vector2.zero;
        // init charcters
        StartCoroutine(InitScrollViewCoroutine());
    }
    private void OnHideCallback()
    {
        // hide evolutionView
        evolutionRect.gameObject.SetActive(false);
    }
    private void OnShowCallback()
    {
    }
    /// <summary>
    /// Sets the border to its start colour, then tweens it to the second colour over 0.5 s,
    /// repeated 5 times. Under DOTween's default restart looping it jumps back to the start colour
    /// on each loop, so the flash lasts 2.5 s.
    /// </summary>
    private void OnItemFillCallback(Image itemBorder)
    {
        itemBorder.color = BGColor.HexToColor("EF4E89FF");
        itemBorder.DOColor(BGColor.HexToColor("9FE136FF"), 0.5f).SetLoops(5);
    }
    /// <summary>
    /// Keeps child 3 of the item visible for three seconds, then hides it. STATE_CHARACTER_ANIM_2
    /// starts this, and its border tween also waits three seconds, so both changes begin at the
    /// same moment.
    /// </summary>
    private IEnumerator ShowCharacterCoroutine(GameObject item)
    {
        yield return new WaitForSeconds(3f);
        item.transform.GetChild(3).gameObject.SetActive(false);
    }
    /// <summary>
    /// Scrolls only when the level is above 2. Levels 3 to 5 use 200 per level, 6 and 7 use 250 per
    /// level, and 8 and up use a fixed 2400. For example, level 4 targets y 800 and level 7 targets
    /// y 1750.
    /// </summary>
    private void AutoScroll()
    {
        // scroll to the current level
        scrollPos = contentPos;
        scrollPos.y *= -1f;
        if (level > 2 && level < 6)
        {
            scrollPos.y = 200 * level;
            // Snapping to zero first makes every scroll start from the top, whatever scrolling the
            // user did before.
            contentRect.anchoredPosition = Vector2.zero;
            contentRect.DOAnchorPos(scrollPos, 1f);
        }
        else if (level > 2 && level < 8)
        {
            scrollPos.y = 250 * level;
            contentRect.anchoredPosition = Vector2.zero;
            contentRect.DOAnchorPos(scrollPos, 1f);
        }
        else if (level > 2)
        {
            scrollPos.y = 2400f;
            contentRect.anchoredPosition = Vector2.zero;
            contentRect.DOAnchorPos(scrollPos, 1f);
        }
    }
    /// <summary>
    /// Raises PLAY with the chosen path after the delay. This class also subscribes to PLAY
    /// and hides on it, so if the handler delivers the event back to its own listener, the same
    /// report also slides this view away.
    /// </summary>
    private IEnumerator SwitchViewCoroutine(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // levelPath is read when the delay ends, so a path that OnClick set before the call is the
        // one sent.
        BGEventHandler.Instance.TriggerEvent(this, Event.PLAY, levelPath);
    }
    /// <summary>
    /// Clones the prefab, parents it to the row, applies the setup for its state and then sets its
    /// anchored position. The item parameter is reassigned to the clone, so the button listeners
    /// below capture the clone and not the prefab. row picks the character from CharacterManager;
    /// for paths 2 and 3 callers pass it offset by 4 or 8.
    /// </summary>
    private IEnumerator InitScrollViewItemCoroutine(GameObject item, GameObject parent, int state, int row, Vector2 pos)
    {
        // The clone is made at end of frame, after the row container it joins has already been
        // parented under the content.
        yield return new WaitForEndOfFrame();
        // instantiate item
        item = Instantiate(item, Vector3.zero, Quaternion.identity);
        // Passing false keeps the clone's local values instead of its world position, so the pos
        // applied at the end is relative to the row.
        item.transform.SetParent(parent.transform, false);
        // set item color
        switch (state)
        {
            // Opened character: children 1 and 3 hidden, and child 2 shows the preview sprite of
            // the character at row.
            case STATE_CHARACTER:
                {
                    item.transform.GetChild(1).gameObject.SetActive(false);
                    item.transform.GetChild(3).gameObject.SetActive(false);
                    Image itemPreview = item.transform.GetChild(2).GetComponent<Image>();
                    Character character = CharacterManager.Instance.GetCharacter(row);
                    itemPreview.sprite = ResourceManager.Instance.GetSprite(character.preview);
                }
                break;
            // Same as STATE_CHARACTER except that child 3 stays visible.
            case STATE_CHARACTER_CLOSED:
                {
                    item.transform.GetChild(1).gameObject.SetActive(false);
                    Image itemPreview = item.transform.GetChild(2).GetComponent<Image>();
                    Character character = CharacterManager.Instance.GetCharacter(row);
                    itemPreview.sprite = ResourceManager.Instance.GetSprite(character.preview);
                }
                break;
            // Used for the row just before the current level. Child 0 fills from empty to full
            // over 2 s after a 1 s delay, so from 1 s to 3 s; the rest is set up as in
            // STATE_CHARACTER.
            case STATE_CHARACTER_ANIM_1:
                {
                    Image itemBorder = item.GetComponent<Image>();
                    Image itemPart = item.transform.GetChild(0).gameObject.GetComponent<Image>();
                    itemPart.fillAmount = 0f;
                    itemPart.DOFillAmount(1f, 2f).SetDelay(1f);
                    item.transform.GetChild(1).gameObject.SetActive(false);
                    item.transform.GetChild(3).gameObject.SetActive(false);
                    Image itemPreview = item.transform.GetChild(2).GetComponent<Image>();
                    Character character = CharacterManager.Instance.GetCharacter(row);
                    itemPreview.sprite = ResourceManager.Instance.GetSprite(character.preview);
                }
                break;
            // Used for the current level. Child 0 is hidden and child 1 stays on. Child 3 is
            // hidden by ShowCharacterCoroutine after 3 s, just as the border starts flashing: 5
            // loops of 0.5 s, running from 3 s to 5.5 s.
            case STATE_CHARACTER_ANIM_2:
                {
                    Image itemBorder = item.GetComponent<Image>();
                    itemBorder.color = BGColor.HexToColor("EF4E89FF");
                    itemBorder.DOColor(BGColor.HexToColor("9FE136FF"), 0.5f).SetLoops(5).SetDelay(3f);
                    item.transform.GetChild(0).gameObject.SetActive(false);
                    Image itemPreview = item.transform.GetChild(2).GetComponent<Image>();
                    Character character = CharacterManager.Instance.GetCharacter(row);
                    itemPreview.sprite = ResourceManager.Instance.GetSprite(character.preview);
                    // delay
                    StartCoroutine(ShowCharacterCoroutine(item));
                }

                break;
            // Shows the fixed sprite for a path before a choice is made. The listener passes path
            // 1 with the clone and the row given by the caller, and OnClick uses that row to load
            // the real character.
            case STATE_CHARACTER_BUTTON_1:
                {
                    item.transform.GetChild(0).gameObject.SetActive(false);
                    Image itemPreview = item.transform.GetChild(2).GetComponent<Image>();
                    itemPreview.sprite = ResourceManager.Instance.GetSprite(CHARACTER_ELK);
                    Button itemButton = item.GetComponent<Button>();
                    itemButton.onClick.AddListener(() => { this.OnClick(1, item, row); });
                }
                break;
            case STATE_CHARACTER_BUTTON_2:
                {
                    item.transform.GetChild(0).gameObject.SetActive(false);
                    Image itemPreview = item.transform.GetChild(2).GetComponent<Image>();
                    itemPreview.sprite = ResourceManager.Instance.GetSprite(CHARACTER_SHARK);
                    Button itemButton = item.GetComponent<Button>();
                    itemButton.onClick.AddListener(() => { this.OnClick(2, item, row); });
                }
                break;
            case STATE_CHARACTER_BUTTON_3:
                {
                    item.transform.GetChild(0).gameObject.SetActive(false);
                    Image itemPreview = item.transform.GetChild(2).GetComponent<Image>();
                    itemPreview.sprite = ResourceManager.Instance.GetSprite(CHARACTER_CAT);
                    Button itemButton = item.GetComponent<Button>();
                    itemButton.onClick.AddListener(() => { this.OnClick(3, item, row); });
                }
                break;
            // Sets only the border flash, from 3 s to 5.5 s. No character sprite is loaded, so the
            // prefab's own images show.
            case STATE_CHARACTER_LAST:
                {
                    Image itemBorder = item.GetComponent<Image>();
                    itemBorder.color = BGColor.HexToColor("EF4E89FF");
                    itemBorder.DOColor(BGColor.HexToColor("9FE136FF"), 0.5f).SetLoops(5).SetDelay(3f);
                }
                break;
            // The border flashes from 3 s to 5.5 s. Children 0, 1 and 2 each fill over 2 s
            // starting at 5 s, all three together, so every part is full at 7 s.
            case STATE_SELECT:
                {
                    Image itemBorder = item.GetComponent<Image>();
                    itemBorder.color = BGColor.HexToColor("EF4E89FF");
                    itemBorder.DOColor(BGColor.HexToColor("9FE136FF"), 0.5f).SetLoops(5).SetDelay(3f);
                    Image itemPart = item.transform.GetChild(0).GetComponent<Image>();
                    itemPart.fillAmount = 0f;
                    itemPart.DOFillAmount(1f, 2f).SetDelay(5f);
                    itemPart = item.transform.GetChild(1).GetComponent<Image>();
                    itemPart.fillAmount = 0f;
                    itemPart.DOFillAmount(1f, 2f).SetDelay(5f);
                    itemPart = item.transform.GetChild(2).GetComponent<Image>();
                    itemPart.fillAmount = 0f;
                    itemPart.DOFillAmount(1f, 2f).SetDelay(5f);
                }
                break;
            // For SELECT_0n and the matching _ANIM case, path n keeps child n-1 of children 0 to 2
            // and fills it from 1 s to 3 s. It hides the other two and child n+2 of children 3 to
            // 5, and puts the preview sprite on child 6. The _ANIM cases do the same steps in a
            // different order.
            case STATE_SELECT_01:
                {
                    item.transform.GetChild(1).gameObject.SetActive(false);
                    item.transform.GetChild(2).gameObject.SetActive(false);
                    item.transform.GetChild(3).gameObject.SetActive(false);
                    Image itemPart = item.transform.GetChild(0).GetComponent<Image>();
                    itemPart.fillAmount = 0f;
                    itemPart.DOFillAmount(1f, 2f).SetDelay(1f);
                    Image itemPreview = item.transform.GetChild(6).GetComponent<Image>();
                    Character character = CharacterManager.Instance.GetCharacter(row);
                    itemPreview.sprite = ResourceManager.Instance.GetSprite(character.preview);
                }
                break;
            case STATE_SELECT_02:
                {
                    item.transform.GetChild(0).gameObject.SetActive(false);
                    item.transform.GetChild(2).gameObject.SetActive(false);
                    item.transform.GetChild(4).gameObject.SetActive(false);
                    Image itemPart = item.transform.GetChild(1).GetComponent<Image>();
                    itemPart.fillAmount = 0f;
                    itemPart.DOFillAmount(1f, 2f).SetDelay(1f);
                    Image itemPreview = item.transform.GetChild(6).GetComponent<Image>();
                    Character character = CharacterManager.Instance.GetCharacter(row);
                    itemPreview.sprite = ResourceManager.Instance.GetSprite(character.preview);

                }
                break;
            case STATE_SELECT_03:
                {
                    item.transform.GetChild(0).gameObject.SetActive(false);
                    item.transform.GetChild(1).gameObject.SetActive(false);
                    item.transform.GetChild(5).gameObject.SetActive(false);
                    Image itemPart = item.transform.GetChild(2).GetComponent<Image>();
                    itemPart.fillAmount = 0f;
                    itemPart.DOFillAmount(1f, 2f).SetDelay(1f);
                    Image itemPreview = item.transform.GetChild(6).GetComponent<Image>();
                    Character character = CharacterManager.Instance.GetCharacter(row);
                    itemPreview.sprite = ResourceManager.Instance.GetSprite(character.preview);
                }
                break;
            // row is not read in the SELECTED cases, so the +4 and +8 offsets that callers pass
            // make no difference here.
            case STATE_SELECTED_01:
                {
                    item.transform.GetChild(1).gameObject.SetActive(false);
                    item.transform.GetChild(2).gameObject.SetActive(false);
                }
                break;
            case STATE_SELECTED_02:
                {
                    item.transform.GetChild(0).gameObject.SetActive(false);
                    item.transform.GetChild(2).gameObject.SetActive(false);
                }

                break;
            case STATE_SELECTED_03:
                {
                    item.transform.GetChild(0).gameObject.SetActive(false);
                    item.transform.GetChild(1).gameObject.SetActive(false);
                }
                break;
            case STATE_SELECT_01_ANIM:
                {
                    Image itemPart = item.transform.GetChild(0).gameObject.GetComponent<Image>();
                    itemPart.fillAmount = 0f;
                    itemPart.DOFillAmount(1f, 2f).SetDelay(1f);
                    item.transform.GetChild(1).gameObject.SetActive(false);
                    item.transform.GetChild(2).gameObject.SetActive(false);
                    item.transform.GetChild(3).gameObject.SetActive(false);
                    Image itemPreview = item.transform.GetChild(6).GetComponent<Image>();
                    Character character = CharacterManager.Instance.GetCharacter(row);
                    itemPreview.sprite = ResourceManager.Instance.GetSprite(character.preview);
                }
                break;
            case STATE_SELECT_02_ANIM:
                {
                    Image itemPart = item.transform.GetChild(1).gameObject.GetComponent<Image>();
                    itemPart.fillAmount = 0f;
                    itemPart.DOFillAmount(1f, 2f).SetDelay(1f);
                    item.transform.GetChild(0).gameObject.SetActive(false);
                    item.transform.GetChild(2).gameObject.SetActive(false);
                    item.transform.GetChild(4).gameObject.SetActive(false);
                    Image itemPreview = item.transform.GetChild(6).GetComponent<Image>();
                    Character character = CharacterManager.Instance.GetCharacter(row);
                    itemPreview.sprite = ResourceManager.Instance.GetSprite(character.preview);
                }
                break;
            case STATE_SELECT_03_ANIM:
                {
                    Image itemPart = item.transform.GetChild(2).gameObject.GetComponent<Image>();
                    itemPart.fillAmount = 0f;
                    itemPart.DOFillAmount(1f, 2f).SetDelay(1f);
                    item.transform.GetChild(0).gameObject.SetActive(false);
                    item.transform.GetChild(1).gameObject.SetActive(false);
                    item.transform.GetChild(5).gameObject.SetActive(false);
                    Image itemPreview = item.transform.GetChild(6).GetComponent<Image>();
                    Character character = CharacterManager.Instance.GetCharacter(row);
                    itemPreview.sprite = ResourceManager.Instance.GetSprite(character.preview);
                }
                break;
        }
        // The position is applied last and for every state, including STATE_CLOSED, which has no
        // case above.
        RectTransform itemRect = item.GetComponent<RectTransform>();
        itemRect.anchoredPosition = pos;
    }
    /// <summary>
    /// Handles a path button. It only acts while levelPath is 0, so the first click picks the path
    /// and later clicks do nothing. The clicked item's child 2 swaps the fixed sprite for the
    /// preview of the character at row; for example, path 2 at level 6 loads row 10.
    /// </summary>
    private void OnClick(int buttonPath, GameObject item, int row)
    {
        if (levelPath == 0)
        {
            if (buttonPath == 1)
            {
                levelPath = 1;
                Image itemPreview = item.transform.GetChild(2).GetComponent<Image>();
                Character character = CharacterManager.Instance.GetCharacter(row);
                itemPreview.sprite = ResourceManager.Instance.GetSprite(character.preview);
            }
            else if (buttonPath == 2)
            {
                levelPath = 2;
                Image itemPreview = item.transform.GetChild(2).GetComponent<Image>();
                Character character = CharacterManager.Instance.GetCharacter(row);
                itemPreview.sprite = ResourceManager.Instance.GetSprite(character.preview);
            }
            else if (buttonPath == 3)
            {
                levelPath = 3;
                Image itemPreview = item.transform.GetChild(2).GetComponent<Image>();
                Character character = CharacterManager.Instance.GetCharacter(row);
                itemPreview.sprite = ResourceManager.Instance.GetSprite(character.preview);
            }
            // Runs once per choice because it sits inside the levelPath check. The build skips its
            // own timed switch at level 6, so this call raises PLAY there.
            StartCoroutine(SwitchViewCoroutine(2f));
        }
    }
    private IEnumerator InitRowItemCoroutine(GameObject item, GameObject parent, int state, int row, Vector2 pos)
    {
        yield return new WaitForEndOfFrame();

    }
    /// <summary>
    /// Builds the rows from top to bottom, waiting one frame before each container. It moves a
    /// position cursor down, grows the content height with each container and starts one item
    /// coroutine per column. Then it schedules the switch to PLAY and scrolls.
    /// </summary>
    private IEnumerator InitScrollViewCoroutine()
    {
        // A new list for each build; Hide destroys whatever is in it.
        itemContainers = new List<GameObject>();
        // position is the next row's local position. Rows are 300 apart from y -200, so row 0 sits
        // at -200, row 1 at -500 and row 2 at -800.
        Vector3 position = new Vector3(0f, -200f, 0f);
        Vector2 contentSize = new Vector2(0f, 0f); // height
        // Columns for paths 1, 2 and 3 on rows past 6, placed 250 apart to the left, centre and
        // right.
        Vector2 itemLeftPos = new Vector2(-250f, 0f);
        Vector2 itemCentrPos = Vector2.zero;
        Vector2 itemRightPos = new Vector2(250f, 0f);
        // i is the level index. When the level is past 6, an extra container after row 6 moves
        // every later row down one slot.
        for (int i = 0; i < CharacterManager.Instance.GetLevelsCount(); i++)
        {
            // wait until contentSize is ready
            yield return new WaitForEndOfFrame();
            // add row Container to ScrollView
            GameObject iContainer = Instantiate(itemContainer, position, Quaternion.identity);
            // Each container moves the cursor down and grows the content height by the same
            // amount, so the scroll height keeps up with the rows.
            const int OFFSET = 300;
            position.y -= OFFSET;
            contentSize.y += OFFSET;
            contentRect.sizeDelta = contentSize;
            iContainer.transform.SetParent(scrollViewContent.transform, false);
            itemContainers.Add(iContainer);
            // Only for levels above 2, the same bound AutoScroll uses before it scrolls at all.
            if (i == level && level > 2)
            {
                contentPos.y = position.y;
            }
            // choose items to add
            if (i < 6)
            {
                if (i <= level)
                {
                    // Example with level 3: rows 0 and 1 get STATE_CHARACTER, row 2 fills in, row
                    // 3 flashes, and rows 4 and 5 are closed.
                    if (i == level - 1)
                    {
                        StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER_ANIM_1, i, itemCentrPos));
                    }
                    else if (i == level)
                    {
                        StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER_ANIM_2, i, itemCentrPos));
                    }
                    else
                    {
                        StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER, i, itemCentrPos));
                    }
                }
                else
                {
                    StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemCentrPos));
                }
            }
            else if (i == 6)
            {
                // Row 6 is where the path splits. At level 6 it shows the select item; past 6 it
                // shows the chosen path's selected item plus an extra row; below 6 it stays
                // closed.
                if (i <= level)
                {
                    if (i == level)
                    {
                        StartCoroutine(InitScrollViewItemCoroutine(itemEvolutionSelect, iContainer, STATE_SELECT, i, itemCentrPos));
                    }
                    else if (i < level && level - i < 2)
                    {
                        // Here level - i < 2 means the level is 7, so the extra row is the level
                        // just before the current one and gets the fill animation. From level 8
                        // on, the else branch gives it STATE_CHARACTER.
                        switch (levelPath)
                        {
                            case 1:
                                StartCoroutine(InitScrollViewItemCoroutine(itemEvolutionSelect, iContainer, STATE_SELECTED_01, i, itemCentrPos));
                                break;
                            case 2:
                                StartCoroutine(InitScrollViewItemCoroutine(itemEvolutionSelect, iContainer, STATE_SELECTED_02, i + 4, itemCentrPos));
                                break;
                            case 3:
                                StartCoroutine(InitScrollViewItemCoroutine(itemEvolutionSelect, iContainer, STATE_SELECTED_03, i + 8, itemCentrPos));
                                break;
                        }
                        // add new one to fit closed
                        // add row Container to ScrollView
                        iContainer = Instantiate(itemContainer, position, Quaternion.identity);
                        // The extra container goes through the same offset, size and list steps as
                        // the main one, so Hide also destroys it and the scroll height counts it.
                        position.y -= OFFSET;
                        contentSize.y += OFFSET;
                        contentRect.sizeDelta = contentSize;
                        iContainer.transform.SetParent(scrollViewContent.transform, false);
                        itemContainers.Add(iContainer);
                        // The extra row shows character 6, 10 or 14 for path 1, 2 or 3, using the
                        // same i, i + 4 and i + 8 offsets. With levelPath 0 no case matches, and
                        // both containers for row 6 stay empty.
                        switch (levelPath)
                        {
                            case 1:
                                StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER_ANIM_1, i, itemLeftPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemCentrPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemRightPos));
                                break;
                            case 2:
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemLeftPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER_ANIM_1, i + 4, itemCentrPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemRightPos));
                                break;
                            case 3:
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemLeftPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemCentrPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER_ANIM_1, i + 8, itemRightPos));
                                break;
                        }
                    }
                    else
                    {
                        switch (levelPath)
                        {
                            case 1:
                                StartCoroutine(InitScrollViewItemCoroutine(itemEvolutionSelect, iContainer, STATE_SELECTED_01, i, itemCentrPos));
                                break;
                            case 2:
                                StartCoroutine(InitScrollViewItemCoroutine(itemEvolutionSelect, iContainer, STATE_SELECTED_02, i + 4, itemCentrPos));
                                break;
                            case 3:
                                StartCoroutine(InitScrollViewItemCoroutine(itemEvolutionSelect, iContainer, STATE_SELECTED_03, i + 8, itemCentrPos));
                                break;
                        }
                        // add new one to fit closed
                        // add row Container to ScrollView
                        iContainer = Instantiate(itemContainer, position, Quaternion.identity);
                        position.y -= OFFSET;
                        contentSize.y += OFFSET;
                        contentRect.sizeDelta = contentSize;
                        iContainer.transform.SetParent(scrollViewContent.transform, false);
                        itemContainers.Add(iContainer);
                        switch (levelPath)
                        {
                            case 1:
                                StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER, i, itemLeftPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemCentrPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemRightPos));
                                break;
                            case 2:
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemLeftPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER, i + 4, itemCentrPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemRightPos));
                                break;
                            case 3:
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemLeftPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemCentrPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER, i + 8, itemRightPos));
                                break;
                        }
                    }
                }
                else
                {
                    // Before level 6 the split row uses its own closed prefab.
                    StartCoroutine(InitScrollViewItemCoroutine(itemSelectClosed, iContainer, STATE_CLOSED, i, itemCentrPos));
                }
            }
            else if (i != CharacterManager.Instance.GetLevelsCount() - 1)
            {
                // Middle rows past 6 follow the same reveal rules as the first rows, but the
                // character sits in the path's column with the other two columns closed.
                if (i <= level)
                {
                    if (i == level - 1)
                    {
                        // Example with level 8 and path 2: row 7 gets character 11 filling in at
                        // the centre, and row 8 gets character 12 flashing.
                        switch (levelPath)
                        {
                            case 1:
                                StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER_ANIM_1, i, itemLeftPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemCentrPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemRightPos));
                                break;
                            case 2:
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemLeftPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER_ANIM_1, i + 4, itemCentrPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemRightPos));
                                break;
                            case 3:
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemLeftPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemCentrPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER_ANIM_1, i + 8, itemRightPos));
                                break;
                        }
                    }
                    else if (i == level)
                    {
                        switch (levelPath)
                        {
                            case 1:
                                StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER_ANIM_2, i, itemLeftPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemCentrPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemRightPos));
                                break;
                            case 2:
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemLeftPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER_ANIM_2, i + 4, itemCentrPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemRightPos));
                                break;
                            case 3:
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemLeftPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemCentrPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER_ANIM_2, i + 8, itemRightPos));
                                break;
                        }
                    }
                    else
                    {
                        switch (levelPath)
                        {
                            case 1:
                                StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER, i, itemLeftPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemCentrPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemRightPos));
                                break;
                            case 2:
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemLeftPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER, i + 4, itemCentrPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemRightPos));
                                break;
                            case 3:
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemLeftPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemCentrPos));
                                StartCoroutine(InitScrollViewItemCoroutine(itemCharacter, iContainer, STATE_CHARACTER, i + 8, itemRightPos));
                                break;
                        }
                    }
                }
                else if (i - 1 == level && level == 6)
                {
                    // Reached only for row 7 at level 6, when row 7 is not the last row. Instead
                    // of three closed items it gets a toast prompt and the three path buttons.
                    Toast.Instance.ShowText("Choose your destiny");

                    // Each button passes a path number (1 to 3) and the level's row with the same +4
                    // and +8 offsets used for paths 2 and 3. OnClick can then load that path's
                    // character into the clicked item.
                    StartCoroutine(InitScrollViewItemCoroutine(itemCharacterButton, iContainer, STATE_CHARACTER_BUTTON_1, level, itemLeftPos));
                    StartCoroutine(InitScrollViewItemCoroutine(itemCharacterButton, iContainer, STATE_CHARACTER_BUTTON_2, level + 4, itemCentrPos));
                    StartCoroutine(InitScrollViewItemCoroutine(itemCharacterButton, iContainer, STATE_CHARACTER_BUTTON_3, level + 8, itemRightPos));

                }
                else
                {
                    // Rows past the current level are closed in all three columns, whatever the
                    // path.
                    StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemLeftPos));
                    StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemCentrPos));
                    StartCoroutine(InitScrollViewItemCoroutine(itemClosed, iContainer, STATE_CLOSED, i, itemRightPos));
                }
            }
            else
            {
                // last level 
                if (i <= level)
                {
                    // The last row uses itemClosedLast for all three columns. At or below the
                    // level only the path's column gets STATE_CHARACTER_LAST, which flashes the
                    // border but loads no character sprite.
                    switch (levelPath)
                    {
                        case 1:
                            StartCoroutine(InitScrollViewItemCoroutine(itemClosedLast, iContainer, STATE_CHARACTER_LAST, i, itemLeftPos));
                            StartCoroutine(InitScrollViewItemCoroutine(itemClosedLast, iContainer, STATE_CLOSED, i, itemCentrPos));
                            StartCoroutine(InitScrollViewItemCoroutine(itemClosedLast, iContainer, STATE_CLOSED, i, itemRightPos));
                            break;
                        case 2:
                            StartCoroutine(InitScrollViewItemCoroutine(itemClosedLast, iContainer, STATE_CLOSED, i, itemLeftPos));
                            StartCoroutine(InitScrollViewItemCoroutine(itemClosedLast, iContainer, STATE_CHARACTER_LAST, i + 4, itemCentrPos));
                            StartCoroutine(InitScrollViewItemCoroutine(itemClosedLast, iContainer, STATE_CLOSED, i, itemRightPos));
                            break;
                        case 3:
                            StartCoroutine(InitScrollViewItemCoroutine(itemClosedLast, iContainer, STATE_CLOSED, i, itemLeftPos));
                            StartCoroutine(InitScrollViewItemCoroutine(itemClosedLast, iContainer, STATE_CLOSED, i, itemCentrPos));
                            StartCoroutine(InitScrollViewItemCoroutine(itemClosedLast, iContainer, STATE_CHARACTER_LAST, i + 8, itemRightPos));
                            break;
                    }
                }
                else
                {
                    StartCoroutine(InitScrollViewItemCoroutine(itemClosedLast, iContainer, STATE_CLOSED, i, itemLeftPos));
                    StartCoroutine(InitScrollViewItemCoroutine(itemClosedLast, iContainer, STATE_CLOSED, i, itemCentrPos));
                    StartCoroutine(InitScrollViewItemCoroutine(itemClosedLast, iContainer, STATE_CLOSED, i, itemRightPos));
                }
                // fit to the row height
                contentSize.y += 100;
                // With n containers the content height ends at 300 × n + 100; for example, 12
                // containers give 3700.
                contentRect.sizeDelta = contentSize;
            }

        }
        // close the view after a delay
        if (level != 6)
        {
            // At level 6 no timed switch starts, and the view waits for OnClick. For other levels
            // PLAY is raised 6 s after the loop ends, after the 5.5 s flash on the current row.
            // AutoScroll runs next, once every container exists and the content height is final.
            StartCoroutine(SwitchViewCoroutine(6f));
        }
        // scroll
        AutoScroll();
    }




}
