/*
 * A zone whose sleeping and getting-up positions come from children named sleep and getup, or from
 * the bed itself when a child is missing.
 */
using UnityEngine;

//==========================================================================================
// ベッドゾーン. 一人ずつ寝る
//==========================================================================================
public class ZoneBed : Zone
{
    public ZoneBed(){}

    // 寝る位置と起きた後の位置
    public Transform SleepMarker { get { return findMarker("sleep"); } }
    public Transform GetUpMarker { get { return findMarker("getup"); } }
}
