using UnityEngine;

public class LegendOption_블루빈 : BaseLegendOption {


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Only logs for now; no game effect is applied here.
    /// </summary>
    public override void LegendAction() {
        Debug.Log("블루빈 레전드 액숀");
    }
}
