/*
 * Declares a SkillBase subclass whose Start and Update methods are empty.
 */
using UnityEngine;

public class Rockskin : SkillBase
{
    void Start()
    {
    }

    void Update()
    {
    }
}
