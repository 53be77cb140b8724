/*
 * Opens the potion shop UI when a tap lands on this object's 2D collider. Nothing happens while
 * paused, or when any touch that began this frame is over a UI element. Otherwise only the first
 * touch that began this frame is tested, using Input.mousePosition converted by the main camera.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PotionMerchantRaycaster : MonoBehaviour
{

    Collider2D mCollider;

    void Awake()
    {
        // Cached once so that Update can hit-test without a lookup each frame.
        mCollider = GetComponent<Collider2D>();
    }

    void Start()
    {
    }

    void Update()
    {
        if (MainSystem.instance.GamePaused == true)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            bool isCheck = false;
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (EventSystem.current.IsPointerOverGameObject(i))
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        isCheck = true;
                    }
                }
            }
            if (!isCheck)
            {

                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.GetTouch(i).phase == TouchPhase.Began)
                    {
                        Vector2 vTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                        if (mCollider.OverlapPoint(vTouchPos))
                        {
                            TownManager.instance.OnPotionShopUI();
                        }
                        break;
                    }
                }
            }
        }

        return;
    }
}
