/*
 * Shows the player's gold with group separators, for example 1234567 as "1,234,567". It refreshes
 * about every 0.1 s of physics time and skips the update while no PlayerManager exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldBaseDisplayUI : MonoBehaviour
{
    public Text mGoldText;
    private float mElapsedTime;


    // Start is called before the first frame update
    void Start()
    {
        if (PlayerManager.getInstance() != null)
        {
            mGoldText.text = PlayerManager.getInstance().Gold.ToString("#,##0");

        }


    }

    void FixedUpdate()
    {


        mElapsedTime += Time.deltaTime;
        if (mElapsedTime > 0.1f)
        {
            if (PlayerManager.getInstance() != null)
            {
                mGoldText.text = PlayerManager.getInstance().Gold.ToString("#,##0");
            }

            mElapsedTime = 0;
        }
    }
}
