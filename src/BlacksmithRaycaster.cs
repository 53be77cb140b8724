/*
 * Opens the blacksmith UI when a new touch lands on this object's 2D collider. Frames are ignored
 * while the game is paused or when any touch beginning this frame is over a UI element.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BlacksmithRaycaster : MonoBehaviour {
    private Collider2D mCollider;

    private void Awake()
    {
        mCollider = GetComponent<Collider2D>();
    }
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (MainSystem.instance.GamePaused == true)
            return;
        if (Input.touchCount > 0)
        {
            bool isUI = false;
            // One touch beginning over UI blocks the world tap for every touch this frame; the
            // loop index is passed as the pointer id.
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touchs = Input.GetTouch(i);
                
                if (EventSystem.current.IsPointerOverGameObject(i) && touchs.phase == TouchPhase.Began)
                {
                    isUI = true;
                }
            }
           
            if (isUI == false)
            {
               
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);

                    if (touch.phase == TouchPhase.Began)
                    {
                        // Converts Input.mousePosition through the main camera into world space
                        // for the collider test.
                        Vector2 vec2 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        if (this.mCollider.OverlapPoint(vec2) == true)
                        {
                            TownManager.instance.OnBlacksmithUI();
                        }
                        // Only the first touch in the Began phase is tested; the loop stops after
                        // it whether or not it hit.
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
