/*
 * Holds the normal and zoom camera values that AreaCamera reads, filled per area from the JSON
 * resource AreaCameraData. GetCameraData loads that resource into a static cache on first use. It
 * then finds the object keyed by the area name and takes its normal or zoom section. That section
 * is parsed into a Data, with missing keys falling back to defaults. Initialize copies each
 * section into the matching fields only when the section exists, so an area without one keeps the
 * values already on the component.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AreaCameraSettings : AbstractController
{
    #region Internal Class

    /// <summary>
    /// One parsed camera section. Each present value is cast with (string) before parsing, so it
    /// must be stored as a string; a boxed number would throw InvalidCastException.
    /// </summary>
    public class Data
    {
        public AreaCamera.Mode Mode;
        public float FieldOfView;
        public float NearClipPlane;
        public float FarClipPlane;
        public Vector3 Distance;
        public Vector3 Angle;
        public Vector3 PositionMin;
        public Vector3 PositionMax;
        public Vector3 AngleMin;
        public Vector3 AngleMax;

        public Data(Dictionary<string, System.Object> json)
        {
            Mode = (json.ContainsKey("mode")) ? EnumUtility.Parse<AreaCamera.Mode>((string)json["mode"]) : AreaCamera.Mode.Tracking;
            // A section without fov gives 50, and Initialize copies that over the field default of
            // 60.
            FieldOfView = (json.ContainsKey("fov")) ? UnityUtility.ParseFloat((string)json["fov"]) : 50.0f;
            NearClipPlane = (json.ContainsKey("near")) ? UnityUtility.ParseFloat((string)json["near"]) : 0.3f;
            FarClipPlane = (json.ContainsKey("far")) ? UnityUtility.ParseFloat((string)json["far"]) : 1000.0f;

            Distance = new Vector3(
                (json.ContainsKey("dist_x")) ? UnityUtility.ParseFloat((string)json["dist_x"]) : 0.0f,
                (json.ContainsKey("dist_y")) ? UnityUtility.ParseFloat((string)json["dist_y"]) : 0.0f,
                (json.ContainsKey("dist_z")) ? UnityUtility.ParseFloat((string)json["dist_z"]) : 0.0f);

            Angle = new Vector3(
                (json.ContainsKey("ang_x")) ? UnityUtility.ParseFloat((string)json["ang_x"]) : 0.0f,
                (json.ContainsKey("ang_y")) ? UnityUtility.ParseFloat((string)json["ang_y"]) : 0.0f,
                (json.ContainsKey("ang_z")) ? UnityUtility.ParseFloat((string)json["ang_z"]) : 0.0f);

            // Default limits of ±500 for position and ±360 for angle match the component's own
            // field defaults, so a section without limit keys behaves like an unset component.
            PositionMin = new Vector3(
                (json.ContainsKey("pos_min_x")) ? UnityUtility.ParseFloat((string)json["pos_min_x"]) : -500.0f,
                (json.ContainsKey("pos_min_y")) ? UnityUtility.ParseFloat((string)json["pos_min_y"]) : -500.0f,
                (json.ContainsKey("pos_min_z")) ? UnityUtility.ParseFloat((string)json["pos_min_z"]) : -500.0f);

            PositionMax = new Vector3(
                (json.ContainsKey("pos_max_x")) ? UnityUtility.ParseFloat((string)json["pos_max_x"]) : 500.0f,
                (json.ContainsKey("pos_max_y")) ? UnityUtility.ParseFloat((string)json["pos_max_y"]) : 500.0f,
                (json.ContainsKey("pos_max_z")) ? UnityUtility.ParseFloat((string)json["pos_max_z"]) : 500.0f);

            AngleMin = new Vector3(
                (json.ContainsKey("ang_min_x")) ? UnityUtility.ParseFloat((string)json["ang_min_x"]) : -360.0f,
                (json.ContainsKey("ang_min_y")) ? UnityUtility.ParseFloat((string)json["ang_min_y"]) : -360.0f,
                (json.ContainsKey("ang_min_z")) ? UnityUtility.ParseFloat((string)json["ang_min_z"]) : -360.0f);

            AngleMax = new Vector3(
                (json.ContainsKey("ang_max_x")) ? UnityUtility.ParseFloat((string)json["ang_max_x"]) : 360.0f,
                (json.ContainsKey("ang_max_y")) ? UnityUtility.ParseFloat((string)json["ang_max_y"]) : 360.0f,
                (json.ContainsKey("ang_max_z")) ? UnityUtility.ParseFloat((string)json["ang_max_z"]) : 360.0f);
        }
    }

    #endregion

    #region Field

    /// <summary>
    /// Shared by every instance. If ResourceLoad.Json returns null it stays null and loading is
    /// tried again on the next call.
    /// </summary>
    private static Dictionary<string, System.Object> cameraData = null;

    /// <summary>
    /// Normal-view values, used by AreaCamera while IsZoom is false.
    /// </summary>
    public AreaCamera.Mode CameraMode;
    public Vector3 CameraDistance;
    public Vector3 CameraAngle;
    public AreaCamera.Mode CameraZoomMode;
    public Vector3 CameraZoomDistance;
    public Vector3 CameraZoomAngle;
    public float CameraFieldOfView = 60.0f;
    public float CameraNearClipPlane = 0.3f;
    public float CameraFarClipPlane = 1000.0f;
    public Vector3 CameraPositionMin = new Vector3(-500f, -500f, -500f);
    public Vector3 CameraPositionMax = new Vector3(500f, 500f, 500f);
    public Vector3 CameraAngleMin = new Vector3(-360f, -360f, -360f);
    public Vector3 CameraAngleMax = new Vector3(360f, 360f, 360f);

    /// <summary>
    /// Zoom-view values, used while IsZoom is true.
    /// </summary>
    public float CameraZoomFieldOfView = 60.0f;
    public float CameraZoomNearClipPlane = 0.3f;
    public float CameraZoomFarClipPlane = 1000.0f;
    public Vector3 CameraZoomPositionMin = new Vector3(-500f, -500f, -500f);
    public Vector3 CameraZoomPositionMax = new Vector3(500f, 500f, 500f);
    public Vector3 CameraZoomAngleMin = new Vector3(-360f, -360f, -360f);
    public Vector3 CameraZoomAngleMax = new Vector3(360f, 360f, 360f);

    #endregion

    #region Public Function

    public static Data GetCameraData(AreaName areaName, bool isZoom)
    {
        if (cameraData == null)
        {
            cameraData = ResourceLoad.Json("AreaCameraData");
        }

        // The area's ToString text is the top-level key, and the section is normal or zoom by
        // isZoom; a missing area or section returns null.
        string key = areaName.ToString();
        if (cameraData != null && cameraData.ContainsKey(key))
        {
            Dictionary<string, System.Object> area = (Dictionary<string, System.Object>)cameraData[key];
            string keyChild = (isZoom == false) ? "normal" : "zoom";
            if (area != null && area.ContainsKey(keyChild))
            {
                return new Data((Dictionary<string, System.Object>)area[keyChild]);
            }
        }
        return null;
    }

    #endregion

    #region Static Function

    public static AreaCameraSettings Instance
    {
        get
        {
            // Searches the scene by name on every access; it returns null when there is no
            // AreaController object or when that object has no AreaCameraSettings.
            GameObject go = GameObject.Find("AreaController");
            if (go != null)
            {
                return go.GetComponent<AreaCameraSettings>();
            }
            return null;
        }
    }

    #endregion

    public void Initialize(AreaName areaName)
    {
        // The normal and zoom sections are applied independently, so either one can be present
        // without the other.
        Data data = GetCameraData(areaName, false);
        if (data != null)
        {
            CameraMode = data.Mode;
            CameraDistance = data.Distance;
            CameraAngle = data.Angle;
            CameraFieldOfView = data.FieldOfView;
            CameraNearClipPlane = data.NearClipPlane;
            CameraFarClipPlane = data.FarClipPlane;
            CameraPositionMin = data.PositionMin;
            CameraPositionMax = data.PositionMax;
            CameraAngleMin = data.AngleMin;
            CameraAngleMax = data.AngleMax;
        }
        data = GetCameraData(areaName, true);
        if (data != null)
        {
            CameraZoomMode = data.Mode;
            CameraZoomDistance = data.Distance;
            CameraZoomAngle = data.Angle;
            CameraZoomFieldOfView = data.FieldOfView;
            CameraZoomNearClipPlane = data.NearClipPlane;
            CameraZoomFarClipPlane = data.FarClipPlane;
            CameraZoomPositionMin = data.PositionMin;
            CameraZoomPositionMax = data.PositionMax;
            CameraZoomAngleMin = data.AngleMin;
            CameraZoomAngleMax = data.AngleMax;
        }
    }
}
