/*
 * A zone whose sitting and standing positions come from children named sitdown and standup, or
 * from the chair itself when a child is missing.
 */
using UnityEngine;

//==========================================================================================
// 椅子ゾーン. 一人ずつ座る
//==========================================================================================
public class ZoneChair : Zone
{
    public ZoneChair(){}

    // 座る位置と立った後の位置
    public Transform SitDownMarker { get { return findMarker("sitdown"); } }
    public Transform StandUpMarker { get { return findMarker("standup"); } }
}
