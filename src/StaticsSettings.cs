/*
 * Holds shared names and sizes: string prefixes for player skin and monster sprite states, the two
 * path strings, a base tile size and an attack range.
 */
using UnityEngine;

public class StaticsSettings
{
    /// <summary>
    /// These are plain static fields, not const or readonly, so any code can reassign them and
    /// every later reader sees the change.
    /// </summary>
    public static string SkinPath = "skin_default";
    public static string Skin_State_Idle = "idle_";
    public static string Skin_State_Idle_NoW = "noweapon_idle_";
    public static string Skin_State_Move = "move_";
    public static string Skin_State_Move_NoW = "noweapon_move_";
    public static string Skin_State_Jump = "jump_";
    public static string Skin_State_Jump_NoW = "noweapon_jump_";
    public static string Skin_State_Attack = "attack_";
    public static string Skin_State_Attack2 = "attack2_";
    public static string Skin_State_JumpAttack = "jumpattack_";
    public static string Skin_State_Cry = "cry_";
    public static string Skin_State_Cry1 = "cry1_";
    public static string Skin_State_ChainThrust = "chain_thrust_";
    public static string Skin_State_MagicShot = "magicshot_";
    public static string Skin_State_Buff = "buff_";
    public static string Skin_State_Rush = "rush_";
    public static string Skin_State_RushAttack = "rushattack_";
    public static string Skin_State_VisionBow = "visionbow_";
    public static string Skin_State_Guard = "guard_";
    public static string Skin_State_Guard_By_Hit = "guardbyhit_";

    public static int BASETILESIZE = 80;
    public static float ATTACKRANGE = 1.8f;

    public static string MonsterPath = "MonsterSprites";
    /// <summary>
    /// The monster and skin prefixes share values such as idle_ and move_, but they are separate
    /// fields, so editing one set leaves the other unchanged.
    /// </summary>
    public static string Monster_Idle = "idle_";
    public static string Monster_Move = "move_";
    public static string Monster_Attack = "attack_";
    public static string Monster_Stumble = "stumble_";
    public static string Monster_Fragment = "fragment_";
    
}
