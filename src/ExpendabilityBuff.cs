/*
 * Serializable record of a timed consumable buff: its duration, its expiry moment and its stat.
 */
using System;

[System.Serializable]
public class ExpendabilityBuff
{
    public float time;
    public DateTime ExpiredTime;
    public ExpendabilityBuffItemStat Stat;
}
