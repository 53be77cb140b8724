using UnityEngine;

/// <summary>
/// Logs this object's name to the console when the mouse pointer enters or exits its collider.
/// </summary>
public class sipal : MonoBehaviour
{
    public LayerMask mask;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnMouseEnter()
    {
        Debug.Log("Enter : " + this.name);
    }

    void OnMouseExit()
    {
        Debug.Log("Exit : " + this.name);
    }


    void FixedUpdate()
    {
    }
}
