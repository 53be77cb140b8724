using UnityEngine;

public class BaseLegendOption : MonoBehaviour {

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Hook for a legend option's effect; the base does nothing, so subclasses override it.
    /// </summary>
    public virtual void LegendAction() {

    }
}
