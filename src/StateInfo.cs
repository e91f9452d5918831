/*
 * Inspector-serializable pair of a target boss state and a float value.
 */
using UnityEngine;

[System.Serializable]
public class StateInfo
{
    public Const.BossState TargetState;
    public float poten = 0;
}
