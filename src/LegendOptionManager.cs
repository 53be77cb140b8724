/*
 * Holds scene-wide registries keyed by string: BaseLegendOption components, and condition flags,
 * each with an optional Action that nothing here invokes. Callers add a flag once, then query it
 * with GetLegendConditionAdded, which can remove it at once, leave it, or queue it for removal on
 * the next unpaused FixedUpdate. Other code reaches it through the static instance, which Awake
 * sets, so the last one to wake replaces any earlier one.
 */
using System.Collections.Generic;
using UnityEngine;

public class LegendOptionManager : MonoBehaviour {

    public static LegendOptionManager instance;

    public Dictionary<string, BaseLegendOption> LegendOptionDic;
    public Dictionary<string, System.Action> LegendConditionAddedDic;
    /// <summary>
    /// Used only as a set of keys waiting for delayed removal; the bool values are never read.
    /// </summary>
    private Dictionary<string, bool> LegendConditionAddedRemoverList;

    void Awake()
    {
        instance = this;

        LegendOptionDic = new Dictionary<string, BaseLegendOption>();
        LegendConditionAddedDic = new Dictionary<string, System.Action>();
        LegendConditionAddedRemoverList = new Dictionary<string, bool>();
    }

    // Use this for initialization
    void Start () {
		
	}

    public void InitLegendOption()
    {
        LegendOptionDic.Clear();
    }

    void FixedUpdate () {
        // While the game is paused, queued removals wait, so delayed flags stay readable for the
        // whole pause.
        if (MainSystem.instance.GamePaused) return;
        if (LegendConditionAddedRemoverList.Count > 0)
        {
            // The keys are copied first because removing entries from a Dictionary while
            // enumerating its Keys throws.
            List<string> keys = new List<string>();
            foreach (string key in LegendConditionAddedRemoverList.Keys)
            {
                keys.Add(key);
            }

            for (int i = 0; i < keys.Count; i++)
            {
                LegendConditionAddedRemoverList.Remove(keys[i]);
                LegendConditionAddedDic.Remove(keys[i]);
            }
        }
    }


    public void AddLegendOption(string Key, BaseLegendOption option)
    {
        if (LegendOptionDic.ContainsKey(Key)) return;
        LegendOptionDic.Add(Key, option);
    }

    public bool isLegendOption(string Key)
    {
        if (LegendOptionDic.ContainsKey(Key)) return true;

        return false;
    }

    public void AddLegendConditionAdded(string Key, System.Action action = null)
    {
        // The first add wins; a later add with the same key keeps the original action.
        if (LegendConditionAddedDic.ContainsKey(Key)) return;
        LegendConditionAddedDic.Add(Key, action);
    }

    /// <summary>
    /// Returns whether the key is present. With the defaults the flag is removed immediately. With
    /// isRemove false and isDelayedRemove true, it stays readable until the next unpaused
    /// FixedUpdate. With both false, it stays until something removes it. isDelayedRemove is
    /// ignored when isRemove is true.
    /// </summary>
    public bool GetLegendConditionAdded(string Key, bool isRemove = true, bool isDelayedRemove = false)
    {
        if (LegendConditionAddedDic.ContainsKey(Key))
        {
            if (isRemove) LegendConditionAddedDic.Remove(Key);
            else if (isDelayedRemove)
            {
                if (LegendConditionAddedRemoverList.ContainsKey(Key) == false)
                {
                    LegendConditionAddedRemoverList.Add(Key, true);
                }
            }
            return true;
        }
        return false;
    }
}
