/*
 * Serializable record holding a map prefab path plus x, y and arrow floats.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class SaveLastMapData
{
    public string mPrefabPath;
    public float x, y, arrow;
    public SaveLastMapData()
    {

    }
   
}
