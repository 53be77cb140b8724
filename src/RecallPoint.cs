using UnityEngine;

/// <summary>
/// Marker component. MapData finds it to hide its sprite.
/// </summary>
public class RecallPoint : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
