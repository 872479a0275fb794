/*
 * Holds the seats for invited guests. GuestMarkers returns the transforms under the "guests"
 * child, or null when that child is missing.
 */
using UnityEngine;

//==========================================================================================
/// <summary>
/// タッチで鑑賞モードに入るゾーン
/// </summary>
//==========================================================================================
public class ZoneMatch : Zone
{
    public const string GuestMarkersRootName = "guests";

    public ZoneMatch(){}

    /// 招待客が座るマーカー
    public Transform[] GuestMarkers { get {
        Transform guests = transform.Find(GuestMarkersRootName);
        if (guests != null) {
            // GetComponentsInChildren also returns the "guests" transform itself, as the first
            // element.
            return guests.GetComponentsInChildren<Transform>();
        }
        return null;
    }}
}
