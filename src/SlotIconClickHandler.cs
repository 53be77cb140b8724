/*
 * Handles pointer input on one inventory slot icon. A press followed by a click runs the
 * registered click action; holding for half a second instead starts a drag, during which a
 * floating copy of the icon follows the mouse, the list auto-scrolls near the top or bottom of the
 * screen, and on mouse release the two slots are swapped in the UI, in the player inventory list
 * and in saved data. PointerEventState marks a live press and PressState steps through idle,
 * pressing and moving; both are reset by exit, click, cancel or drop. The drag state itself lives
 * on InventoryUIManager, whose scroll flag, scroll rect and current and target slot interfaces
 * this class reads and writes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SlotIconClickHandler : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerClickHandler
{

    /// <summary>
    /// Seconds the pointer has been held in the pressing state; reset whenever a hold ends or
    /// becomes a drag.
    /// </summary>
    public float mClickTime;
    /// <summary>
    /// Only one listener is kept; AddClickListener replaces any earlier one.
    /// </summary>
    private System.Action Action_Click;
    /// <summary>
    /// 1 from OnPointerDown until exit, click, cancel or the start of a drag; 0 otherwise.
    /// </summary>
    private int PointerEventState;
    /// <summary>
    /// 0 idle, 1 pressing and timing the hold, 2 dragging the slot.
    /// </summary>
    private int PressState;

    float prevScrollPos;
    private Transform mOriginTransform;
    /// <summary>
    /// Seconds the mouse has stayed in the top or bottom auto-scroll band; each resets when the
    /// mouse leaves its band.
    /// </summary>
    private float mUpScrollNeedTime;
    private float mDownScrollNeedTime;
    /// <summary>
    /// Height of the inventory content, used to turn a scroll speed in pixels into a change of the
    /// 0 to 1 scrollbar value.
    /// </summary>
    private float mScrollSizePixel;
    void Start()
	{
        PointerEventState = 0;
        mUpScrollNeedTime = 0;
        mDownScrollNeedTime = 0;
        PressState = 0;//None
    }//Function
	public void AddClickListener(System.Action action)
	{
        Action_Click = action;
    }
	void Update()
	{
        // A press only starts timing if the list has not scrolled since OnPointerDown cleared the
        // scroll flag.
        switch (PressState)
        {
            case 0:
                if (PointerEventState == 1)
                {
                    if (InventoryUIManager.instance.isScrollChanged == false)
                    {
                        mClickTime = 0f;
                        Debug.Log("mClickTime : " + mClickTime);
                        PressState = 1;//PointerDown
                    }
                }
                break;
            case 1:
                // The hold is timed only while the inventory is the active UI; otherwise the state
                // stays at 1 without counting.
                if (InventorySystemManager.instance.mCurrentActiveUI == ACTIVEUI.INVENTORYUIMANAGER && PointerEventState == 1)
                {
                    if (InventoryUIManager.instance.isScrollChanged == false)
                    {
                        mClickTime += Time.deltaTime;
                        // At 60 frames per second, 0.5 seconds is about 30 frames of uninterrupted
                        // holding.
                        if(mClickTime >= 0.5f)
						{
                            mClickTime = 0f;
                            InventoryUIManager.instance.DeselectSlot();
                            Debug.Log("SlotMoveStart");
                            PressState = 2;//SlotMove
                            // Clearing this stops OnPointerExit and OnPointerClick from resetting
                            // PressState while the drag is underway.
                            PointerEventState = 0;
                            mUpScrollNeedTime = 0;
                            mDownScrollNeedTime = 0;
                            // Manual vertical scrolling is turned off so moving the mouse drags
                            // the icon instead of the list; it is turned back on at drop.
                            InventoryUIManager.instance.mScrollRect.vertical = false;
                            InventoryUIManager.instance.mSlotMoveObject_Icon.sprite = GetComponent<Image>().sprite;
                            InventoryUIManager.instance.mSlotMoveObject_Panel.sprite = transform.parent.Find("Panel").GetComponent<Image>().sprite;
                            // Converts screen y to a position measured down from a 720-pixel top
                            // edge: a mouse at (300, 620) places the icon at (300, -100).
                            InventoryUIManager.instance.mSlotMoveObject.anchoredPosition = new Vector2(Input.mousePosition.x, -(720 - Input.mousePosition.y));
                            InventoryUIManager.instance.mSlotMoveObject.gameObject.SetActive(true);
                            mScrollSizePixel = InventorySystemManager.instance.mPlayerInventory.GetComponent<RectTransform>().sizeDelta.y;
                            // Cleared so that releasing without a target slot swaps nothing; the
                            // dragged slot's interface sits two levels above this icon.
                            InventoryUIManager.instance.mTargetSlotMoveInterface = null;
                            InventoryUIManager.instance.mCurrentSlotMoveInterface = transform.parent.parent.GetComponent<InventorySlotInterface>();
                            InventoryUIManager.instance.SetInventoryMoveActionCheck_Exit(null);
						}
                    }
                    else
                    {
                        // The list scrolled during the hold, so the press is dropped and the user
                        // has to press again.
                        mClickTime = 0f;
                        PressState = 0;
                        PointerEventState = 0;
                        Debug.Log("OnPointerCancel");
					}
                }
                break;
		}
        // Runs in the same frame the drag starts, so the icon follows the mouse from the first
        // frame.
        if(PressState == 2)
		{
            // Above y 620 or below y 190 the list scrolls after 0.4 seconds in the band, then
            // twice as fast after 1.6 seconds; with content 4000 pixels high, 400 / 4000 moves the
            // scrollbar 0.1 per second, and Unity clamps the value to 0 to 1.
            if (Input.mousePosition.y >= 620)
            {
                mDownScrollNeedTime = 0;
                mUpScrollNeedTime += Time.deltaTime;
                if (mUpScrollNeedTime >= 0.4f)
                {
                    if (mUpScrollNeedTime >= 1.6f)
                    {
                        InventoryUIManager.instance.mScrollRect.verticalScrollbar.value += Time.deltaTime * (800 / mScrollSizePixel);
                    }
                    else
                    {
                        InventoryUIManager.instance.mScrollRect.verticalScrollbar.value += Time.deltaTime * (400 / mScrollSizePixel);
                    }
                }
            }else if(Input.mousePosition.y <= 190)
            {
                mUpScrollNeedTime = 0;
                mDownScrollNeedTime += Time.deltaTime;
                if (mDownScrollNeedTime >= 0.4f)
                {
                    if (mDownScrollNeedTime >= 1.6f)
                    {
                        InventoryUIManager.instance.mScrollRect.verticalScrollbar.value -= Time.deltaTime * (800 / mScrollSizePixel);
                    }
                    else
                    {
                        InventoryUIManager.instance.mScrollRect.verticalScrollbar.value -= Time.deltaTime * (400 / mScrollSizePixel);
                    }
                }
            }
			else
			{
                // Leaving both bands resets the timers, so re-entering one waits the full 0.4
                // seconds again.
                mUpScrollNeedTime = 0;
                mDownScrollNeedTime = 0;
            }
            InventoryUIManager.instance.mSlotMoveObject.anchoredPosition = new Vector2(Input.mousePosition.x, -(720 - Input.mousePosition.y));
            // Release is polled here rather than taken from a pointer event, since pointer events
            // on this icon no longer track the drag.
            if (Input.GetMouseButtonUp(0))
            {
                Debug.Log("MouseUp");
                if (InventoryUIManager.instance.mTargetSlotMoveInterface != null)
                {
                    // Swaps the linked slot objects, rebinds each slot to its new interface and
                    // redraws both; dropping onto the original slot swaps a slot with itself and
                    // changes nothing.
                    InventorySlot mMovingSlot = InventoryUIManager.instance.mTargetSlotMoveInterface.LinkSlot;
                    InventoryUIManager.instance.mTargetSlotMoveInterface.LinkSlot = InventoryUIManager.instance.mCurrentSlotMoveInterface.LinkSlot;
                    InventoryUIManager.instance.mCurrentSlotMoveInterface.LinkSlot = mMovingSlot;
                    InventoryUIManager.instance.mTargetSlotMoveInterface.LinkSlot.SetLinkUIInterface(InventoryUIManager.instance.mTargetSlotMoveInterface);
                    InventoryUIManager.instance.mCurrentSlotMoveInterface.LinkSlot.SetLinkUIInterface(InventoryUIManager.instance.mCurrentSlotMoveInterface);

                    InventoryUIManager.instance.mTargetSlotMoveInterface.RefreshUI();
                    InventoryUIManager.instance.mCurrentSlotMoveInterface.RefreshUI();

                    var index = InventoryUIManager.instance.mTargetSlotMoveInterface.InventorySlotIndex;
                    var index2 = InventoryUIManager.instance.mCurrentSlotMoveInterface.InventorySlotIndex;

                    // The inventory list and each slot's stored index are brought in line with the
                    // interfaces' indices so data and UI agree after the swap.
                    InventorySystemManager.instance.mPlayerInventory.m_SlotsList[index] = InventoryUIManager.instance.mTargetSlotMoveInterface.LinkSlot;
                    InventorySystemManager.instance.mPlayerInventory.m_SlotsList[index2] = InventoryUIManager.instance.mCurrentSlotMoveInterface.LinkSlot;

                    InventorySystemManager.instance.mPlayerInventory.m_SlotsList[index].m_SlotIndex = index;
                    InventorySystemManager.instance.mPlayerInventory.m_SlotsList[index2].m_SlotIndex = index2;

                    // The save index is parsed from each interface's GameObject name after its
                    // first five characters; a remainder that is not a number makes int.Parse
                    // throw.
                    SaveDataManager.instance.SetItemSlot(int.Parse(InventoryUIManager.instance.mTargetSlotMoveInterface.gameObject.name.Substring(5)), InventoryUIManager.instance.mTargetSlotMoveInterface.LinkSlot);
                    SaveDataManager.instance.SetItemSlot(int.Parse(InventoryUIManager.instance.mCurrentSlotMoveInterface.gameObject.name.Substring(5)), InventoryUIManager.instance.mCurrentSlotMoveInterface.LinkSlot);
                }
                InventoryUIManager.instance.mSlotMoveObject.gameObject.SetActive(false);
                PressState = 0;
                // Setting the scroll flag keeps case 0 from starting a new hold until the next
                // OnPointerDown clears it.
                InventoryUIManager.instance.isScrollChanged = true;
                InventoryUIManager.instance.mScrollRect.vertical = true;
                InventoryUIManager.instance.mTargetSlotMoveInterface = null;
                InventoryUIManager.instance.mCurrentSlotMoveInterface = null;
            }
            // Runs any exit callback set during this frame, then clears it, so each callback runs
            // at most once.
            if(InventoryUIManager.instance.mInventoryMoveActionCheck_Exit != null)
			{
                InventoryUIManager.instance.mInventoryMoveActionCheck_Exit();
            }
            InventoryUIManager.instance.SetInventoryMoveActionCheck_Exit(null);
        }
	}

	/// <summary>
	/// Clears the scroll flag and marks a live press; Update starts timing on the next frame.
	/// </summary>
	public virtual void OnPointerDown(PointerEventData eventData)
	{
        InventoryUIManager.instance.isScrollChanged = false;
        PointerEventState = 1;
        Debug.Log("OnPointerDown");
    }

    /// <summary>
    /// Leaving the icon while pressing cancels the hold and restores scrolling; during a drag
    /// PointerEventState is 0, so exits are ignored.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if(PointerEventState == 1)
		{
            mClickTime = 0f;
            PressState = 0;
            PointerEventState = 0;
            InventoryUIManager.instance.mScrollRect.vertical = true;
            Debug.Log("OnPointerExit");
        }
    }//Function

    /// <summary>
    /// Resets any pending hold, then runs the click listener if one is set, whether or not a press
    /// was still being timed.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (PointerEventState == 1)
        {
            mClickTime = 0f;
            PressState = 0;
            PointerEventState = 0;
            InventoryUIManager.instance.mScrollRect.vertical = true;
        }
        Debug.Log("OnPointerClick");
        if (Action_Click != null)
		{
            Action_Click();
		}
    }//Function
}//Class
