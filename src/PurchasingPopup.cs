/*
 * Animates a waiting indicator while the popup is active: every 0.1 seconds one more dot is
 * appended, the text wraps back to a single dot after ten, and enabling the object restarts it
 * from one dot.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PurchasingPopup : MonoBehaviour
{
    public Text mDotText;
    
    string dot;

    float mElapsedTime;

    void Start()
    {
       
    }

    void OnEnable()
    {
        mElapsedTime = 0;
        dot = ".";
        mDotText.text = dot;
    }
    void OnDisalbe()
    {
        mElapsedTime = 0;
        dot = ".";
        mDotText.text = dot;
    }
    void Update()
    {
        mElapsedTime += Time.deltaTime;
        if (mElapsedTime >=0.1f)
        {
            mElapsedTime = 0;
            dot += ".";
            // Reaching eleven dots resets the text, so it cycles from 1 to 10 dots, about one
            // second per cycle.
            if(dot.Length > 10)
            {
                dot = ".";
            }
            mDotText.text = dot;
        }
    }
}
