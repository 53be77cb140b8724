/*
 * Attachable MonoBehaviour whose Start and Update are empty, so it holds no state and does
 * nothing.
 */
using Torus;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Entum;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

public class NormalShopUI : MonoBehaviour
{

    void Start()
    {
        
    }

   
    void Update()
    {
        
    }
}
