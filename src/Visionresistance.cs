using UnityEngine;

/// <summary>
/// Has no behaviour of its own beyond SkillBase.
/// </summary>
public class Visionresistance : SkillBase {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
