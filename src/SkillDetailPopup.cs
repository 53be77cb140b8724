using UnityEngine;

/// <summary>
/// This popup has no behaviour yet. Both lifecycle methods are empty.
/// </summary>
public class SkillDetailPopup : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
