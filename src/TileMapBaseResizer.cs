using UnityEngine;
using UnityEngine.Tilemaps;


#if UNITY_EDITOR
using UnityEditor;
#endif

public class TileMapBaseResizer : MonoBehaviour
{
    public TileBase baseTile;
    public int XCount;
    public int YCount;
}
