using UnityEngine;

/// <summary>
/// 특정 몬스터를 제거하면 연결포인트에 붙는 스크립트
/// </summary>
public class LinkPointUnlocker_Monster : MonoBehaviour
{
    // 언락할 지점을 위한 GUID
    public string UnlockGUID;

	void Awake ()
    {
        
	}

	void Start ()
    {
        
	}

	void Update ()
    {
	    
	}

    public void Unlock()
    {
        // Stores this GUID in the save. LinkPoint then reads it back to release the monster lock.
        SaveDataManager.instance.SetLinkPointUnlock(UnlockGUID);
    }
}
