/*
 * Opens the random store when a new touch lands on this object's 2D collider outside any UI. Each
 * frame, unless the game is paused, it checks the touches that began this frame for UI hits. If
 * there are none, it tests the first began touch by converting Input.mousePosition to world space
 * with the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomStoreRaycaster : MonoBehaviour
{
    private Collider2D mCollider;

    private void Awake()
    {
        mCollider = GetComponent<Collider2D>();
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if(MainSystem.instance.GamePaused)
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

            // A began touch over UI blocks the store for the whole frame, so tapping UI drawn over
            // the store does not also open it.
            if (!isUI)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.GetTouch(i).phase == TouchPhase.Began)
                    {
                        UnityEngine.Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                        if (mCollider.OverlapPoint(mousePos))
                        {
                            TownManager.instance.OnRandomStoreUI();
                        }
                        break;
                    }
                }

            }
        }
    }
}
