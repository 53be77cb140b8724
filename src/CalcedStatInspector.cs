/*
 * Component with empty Start and Update, so adding it changes nothing at runtime.
 */
using UnityEngine;

public class CalcedStatInspector : MonoBehaviour
{
	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}
}
