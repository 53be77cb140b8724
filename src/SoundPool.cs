/*
 * Rate-limits effect clips by giving each registered clip a fixed number of slots, each holding
 * the seconds until it frees. PlaySoundCheck claims the first free slot by adding the clip's
 * length to it. Update counts every slot down by Time.deltaTime and stops at 0.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SoundPool : MonoBehaviour
{
    public Dictionary<AudioClip, Pooler> m_SoundPoolDic;

    void Awake()
    {
        m_SoundPoolDic = new Dictionary<AudioClip, Pooler>();
    }

    // Use this for initialization
    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {
        List<AudioClip> keylist = new List<AudioClip>(m_SoundPoolDic.Keys);

        for (int i = 0; i < keylist.Count; i++)
        {
            AudioClip clip = keylist[i];

            for (int j = 0; j < m_SoundPoolDic[clip].poolCount; j++)
            {
                // Time.deltaTime is scaled time, so while timeScale is 0 no slot frees.
                m_SoundPoolDic[clip].poolTime[j] -= Time.deltaTime;

                if (m_SoundPoolDic[clip].poolTime[j] < 0f)
                {
                    m_SoundPoolDic[clip].poolTime[j] = 0f;
                }
            }
        }

    }

    /// <summary>
    /// Unregistered clips always fail. For example, with 2 slots and a 1.5 s clip, two quick calls
    /// succeed and a third fails until a slot has counted down to 0.
    /// </summary>
    public bool PlaySoundCheck(AudioClip _clip)
    {
        if (!m_SoundPoolDic.ContainsKey(_clip))
            return false;

        for(int i = 0; i < m_SoundPoolDic[_clip].poolCount; i++)
        {
            if (m_SoundPoolDic[_clip].poolTime[i] <= 0f)
            {
                m_SoundPoolDic[_clip].poolTime[i] += _clip.length;
                return true;
            }
        }
        
        return false;
    }

    public void AddSoundPool(AudioClip _clip, int _poolCount = 2)
    {
        // A clip that is already present keeps its original slot count.
        if (!m_SoundPoolDic.ContainsKey(_clip))
        {
            Pooler _pooler = new Pooler(_poolCount);
            m_SoundPoolDic.Add(_clip, _pooler);
        }
    }

    public void ResetSoundPool()
    {
        m_SoundPoolDic.Clear();
    }

    public class Pooler
    {
        public float[] poolTime;
        public int poolCount;

        public Pooler(){ }

        public Pooler(int _poolcount)
        {
            poolCount = _poolcount;
            poolTime = new float[poolCount];

            for (int i = 0; i < poolTime.Length; i++)
            {
                poolTime[i] = 0f;
            }
        }
    }

}
