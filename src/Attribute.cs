/*
 * Serializable holder for a character's float and int values, each a private field behind a plain
 * get/set property. No property checks, clamps or derives anything, so every value starts at zero
 * until it is set and holds exactly what was last assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class Attribute
{
    /// <summary>
    /// Attack is kept as three separate numbers, IntAtt, AttUp and AttTimes; this class never
    /// combines them, so any formula that joins them lives with the caller.
    /// </summary>
    private float intAtt;
    public float IntAtt
    {
        get { return intAtt; }
        set { intAtt = value; }

    }
    private float attUp;
    public float AttUp
    {
        get { return attUp; }
        set { attUp = value; }

    }
    private float attTimes;
    public float AttTimes
    {
        get { return attTimes; }
        set { attTimes = value; }

    }

    /// <summary>
    /// Defence follows the same three-part split as attack and is likewise never combined here.
    /// </summary>
    private float intDef;
    public float IntDef
    {
        get { return intDef; }
        set { intDef = value; }
    }
    private float defUp;
    public float DefUp
    {
        get { return defUp; }
        set { defUp = value; }
    }
    private float defTimes;
    public float DefTimes
    {
        get { return defTimes; }
        set { defTimes = value; }
    }

    /// <summary>
    /// Health uses the same three-part split as attack and defence.
    /// </summary>
    private float intHp;
    public float IntHp
    {
        get { return intHp; }
        set { intHp = value; }
    }
    private float hpUp;
    public float HpUp
    {
        get { return hpUp; }
        set { hpUp = value; }
    }
    private float hpTimes;
    public float HpTimes
    {
        get { return hpTimes; }
        set { hpTimes = value; }
    }
    private float crazyTime;
    public float CrazyTime
    {
        get { return crazyTime; }
        set { crazyTime = value; }
    }
    private float attSpeed;
    public float AttSpeed
    {
        get { return attSpeed; }
        set { attSpeed = value; }
    }
    private float moveSpeed;
    public float MoveSpeed
    {
        get { return moveSpeed; }
        set { moveSpeed = value; }
    }
    private float attRange;
    public float AttRange
    {
        get { return attRange; }
        set { attRange = value; }
    }
    /// <summary>
    /// AttType, BombType and Skill are ints, so a fractional value needs an explicit cast before it
    /// can be assigned.
    /// </summary>
    private int attType;
    public int AttType
    {
        get { return attType; }
        set { attType = value; }
    }
    private int bombType;
    public int BombType
    {
        get { return bombType; }
        set { bombType = value; }
    }
    private float bombAtt;
    public float BombAtt
    {
        get { return bombAtt; }
        set { bombAtt = value; }
    }
    /// <summary>
    /// BombId is a float unlike the int type codes, so whole ids above 16,777,216 cannot all be
    /// stored exactly.
    /// </summary>
    private float bombId;
    public float BombId
    {
        get { return bombId; }
        set { bombId = value; }
    }
    /// <summary>
    /// The three multipliers are stored apart from the Times fields above, and nothing here links
    /// them.
    /// </summary>
    private float attMult;
    public float AttMult
    {
        get { return attMult; }
        set { attMult = value; }
    }
    private float defMult;
    public float DefMult
    {
        get { return defMult; }
        set { defMult = value; }
    }
    private float hpMult;
    public float HpMult
    {
        get { return hpMult; }
        set { hpMult = value; }
    }
    private float bombUp;
    public float BombUp
    {
        get { return bombUp; }
        set { bombUp = value; }
    }
    private int skill;
    public int Skill
    {
        get { return skill; }
        set { skill = value; }
    }

}
