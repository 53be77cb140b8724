/*
 * Opens the quest board when a new touch lands on this object's 2D collider outside any UI. Each
 * frame, unless the game is paused, it first checks whether any touch that began this frame is
 * over a UI element. If none is, it takes the first began touch, converts Input.mousePosition to
 * world space with the main camera and tests that point against the collider.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestBoardRaycaster : MonoBehaviour
{
    private Collider2D mCollider;

    private void Awake()
    {
        // The collider is cached once and used for the point test every frame.
        mCollider = GetComponent<Collider2D>();
    }

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

        if (MainSystem.instance.GamePaused)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            bool isUI = false;
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(i)
                && touch.phase == TouchPhase.Began)
                {
                    isUI = true;
                }
            }

            if (!isUI)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.GetTouch(i).phase == TouchPhase.Began)
                    {
                        UnityEngine.Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                        if (mCollider.OverlapPoint(mousePos))
                        {
                            TownManager.instance.OnQuestBoardUI();
                        }
                        // Only the first touch that began this frame is tested.
                        break;
                    }
                }
            }
        }
    }

    public void OnMouseUp()
    {

    }

    public void OnMouseExit()
    {

    }

    public void OnMouseEnter()
    {

    }

    public void OnMouseDown()
    {
    }
}
