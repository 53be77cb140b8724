using UnityEngine;

public class SkillBuffIconBehavior : MonoBehaviour {

    public UnityEngine.UI.Image mIcon;
    public UnityEngine.UI.Image mFade;
    public UnityEngine.UI.Text mNumber;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


    public void SetTime(float now,float max)
    {
        // The fade fills as the remaining time shrinks. A max of 0 divides by zero.
        mFade.fillAmount = 1-(now / max);
    }

    public void SetNumber(int num)
    {
        mNumber.text = num.ToString();
    }
}
