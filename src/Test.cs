using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Empty behaviour with no state.
/// </summary>
public class Test : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
      
	}
}
