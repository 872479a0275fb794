/*
 * Places an area camera relative to a target and drives the scene's lighting mood. Placement comes
 * from an AreaCameraSettings, with separate normal and zoom values chosen by IsZoom. It is
 * recomputed every frame unless the camera is disabled, has no target, or a talk is running.
 * GetCameraType picks a lighting Type from player state, weather and the game date.
 * updateLightSetting copies light and ambient colors from the child LightSettings/<Type>, either
 * at once or through iTween callbacks, and activates the child effect named after the chosen
 * Option. Call SetDirectionalLight before Initialize, and Initialize before SetTarget receives a
 * target, because positioning reads settings.
 */
using UnityEngine;
using System;

public class AreaCamera : MonoBehaviour
{
    #region Constant

    /// <summary>
    /// Each name is also the name of a child under LightSettings that holds the Light and
    /// AmbientLightDefine for that mood.
    /// </summary>
    public enum Type
    {
        Fine,
        Clear,
        Cloudy,
        Evening,
        EveningToNight1,
        EveningToNight2,
        Night,
        Midnight,
        Morning,
		Dead,
        ShadyForest,
        DuskyForest,
        DarkForest,
        ShadyCave,
        DuskyCave,
        DarkCave,
    }

    /// <summary>
    /// Names match child objects of the camera; updateLightSetting activates the one equal to the
    /// current option and deactivates the rest.
    /// </summary>
    public enum Option
    {
        None,
        Firefly,
        Fog,
        Haze,
        Rain,
        Snow,
    }

    /// <summary>
    /// Tracking follows the target on all axes and Pan on x and y only. Look stays at the offset
    /// and turns toward the target. Hold stays at both the offset and the angle.
    /// </summary>
    public enum Mode
    {
        Tracking,
        Look,
        Pan,
        Hold,
    }

    #endregion

    #region Field

    private Light directionalLight;
    private AreaCameraSettings settings = null;
    private bool isZoom = false;
    private new Camera camera = null;

    private Type currentType;
    /// <summary>
    /// Starts at None, so an initial None option leaves the effect children as they are.
    /// </summary>
    private Option currentOption = Option.None;

    private GameObject target = null;
    /// <summary>
    /// Duration in seconds passed to every iTween light and ambient tween.
    /// </summary>
    public float LightTweenTime = 5.0f;

    #endregion

    #region property

    public void SetDirectionalLight(Light light)
    {
        directionalLight = light;
    }

    public bool IsZoom
    {
        get { return isZoom; }
        // Setting it repositions at once, so zoom values apply without waiting for the next
        // Update.
        set
        {
            isZoom = value;
            updatePosition();
        }
    }

    /// <summary>
    /// This and the following private properties return the zoom or the normal field of settings
    /// according to IsZoom; all of them dereference settings.
    /// </summary>
    private Mode mode
    {
        get { return IsZoom ? settings.CameraZoomMode : settings.CameraMode; }
    }

    private Vector3 distance
    {
        get { return IsZoom ? settings.CameraZoomDistance : settings.CameraDistance; }
    }

    private Vector3 angle
    {
        get { return IsZoom ? settings.CameraZoomAngle : settings.CameraAngle; }
    }

    private float fieldOfView
    {
        get { return IsZoom ? settings.CameraZoomFieldOfView : settings.CameraFieldOfView; }
    }

    private float nearClipPlane
    {
        get { return IsZoom ? settings.CameraZoomNearClipPlane : settings.CameraNearClipPlane; }
    }

    private float farClipPlane
    {
        get { return IsZoom ? settings.CameraZoomFarClipPlane : settings.CameraFarClipPlane; }
    }

    private Vector3 positionMin
    {
        get { return IsZoom ? settings.CameraZoomPositionMin : settings.CameraPositionMin; }
    }

    private Vector3 positionMax
    {
        get { return IsZoom ? settings.CameraZoomPositionMax : settings.CameraPositionMax; }
    }

    private Vector3 angleMin
    {
        get { return IsZoom ? settings.CameraZoomAngleMin : settings.CameraAngleMin; }
    }

    private Vector3 angleMax
    {
        get { return IsZoom ? settings.CameraZoomAngleMax : settings.CameraAngleMax; }
    }

    public Type CurrentType
    {
        get { return this.currentType; }
    }

    public bool CameraEnabled
    {
        get
        { return this.camera.enabled; }
        set
        { this.camera.enabled = value; }
    }

    #endregion

    #region MonoBehaviour functions

    void Awake()
    {
        this.camera = GetComponent<Camera>();
    }

    void Update()
    {
        updatePosition();
    }

    #endregion

    public void Initialize(Type type, AreaCameraSettings settings)
    {
        this.settings = settings;
        this.currentType = type;

        updateLightSetting(false);

        // The camera stays disabled until SetTarget gives it a non-null target.
        CameraEnabled = false;
    }

    public void SetTarget(GameObject target)
    {
        this.target = target;
		CameraEnabled = target == null ? false : true;
        updatePosition();
    }

    private void updatePosition()
    {
        if (this.CameraEnabled == false || this.target == null)
        {
            return;
        }

        // During a talk the camera keeps its last placement.
        if (WorldData.IsTalk == true)
        {
            return;
        }

        if (mode == Mode.Tracking || mode == Mode.Pan)
        {
            // Example: distance (0, 5, -10) and a target at (3, 0, 4) give (3, 5, -6) in Tracking
            // and (3, 5, -10) in Pan, since Pan keeps the offset's z. The target's world position
            // is added and the sum is written as a local position.
            Vector3 position = this.distance;
            position.x += this.target.transform.position.x;
            position.y += this.target.transform.position.y;
            if (mode != Mode.Pan)
            {
                position.z += this.target.transform.position.z;
            }
            this.gameObject.transform.localPosition = position;
            this.gameObject.transform.eulerAngles = this.angle;
        }
        else if (mode == Mode.Look)
        {
            this.gameObject.transform.localPosition = this.distance;
            this.transform.LookAt(this.target.transform.position);
        }
        else if (mode == Mode.Hold)
        {
            this.gameObject.transform.localPosition = this.distance;
            this.gameObject.transform.eulerAngles = this.angle;
        }

        // Position limits are skipped when min equals max, so setting both to the same vector
        // turns position clamping off; the angle limits below are always applied.
        if (Vector3.Distance(positionMin, positionMax) != 0.0f)
        {
            this.gameObject.transform.localPosition = UnityUtility.Range(positionMin, positionMax, this.gameObject.transform.localPosition);
        }

        this.gameObject.transform.eulerAngles = UnityUtility.Range(angleMin, angleMax, this.gameObject.transform.eulerAngles);

        #region Camera parameter

        // Applied on every call, so field of view and clip planes follow zoom changes.
        camera.fieldOfView = fieldOfView;
        camera.nearClipPlane = nearClipPlane;
        camera.farClipPlane = farClipPlane;

        #endregion
    }

    private Transform getLightSetting(Type type)
    {
        // The path is relative to this camera's transform; a missing child gives null.
        string path = "LightSettings/" + type.ToString();
        Transform transform = this.transform.Find(path);
        return (transform != null) ? transform : null;
    }

    public void RefleshLightSetting(bool isAnimation)
    {
        // The Type is recomputed and applied only when it has changed, so repeated calls do
        // nothing extra; isAnimation chooses tweening over an immediate copy.
        Type type = GetCameraType();
        if (currentType != type)
        {
            currentType = type;
            updateLightSetting(isAnimation);
        }
    }

    private void updateLightSetting(bool isAnimation)
    {
        Transform transform = getLightSetting(currentType);

        // Without settings the light and ambient steps are skipped, but the effect option below is
        // still updated.
        if (settings != null)
        {
            if (directionalLight != null)
            {
                // The child's Light serves only as a template: just its color and intensity are
                // copied into the scene's directional light.
                Light light = transform.GetComponent<Light>();

                if (light != null)
                {
                    if (isAnimation == false)
                    {
                        directionalLight.color = light.color;
                        directionalLight.intensity = light.intensity;
                    }
                    else
                    {
						// Each channel that differs gets its own iTween ValueTo on this object,
						// and iTween calls the named onupdate method with the interpolated value.
						// For example, red goes from 0.2 to 0.8 over LightTweenTime seconds.
						// Channels that already match start no tween.
						if (directionalLight.color.r != light.color.r)
						{
							iTween.ValueTo(gameObject, iTween.Hash("from", directionalLight.color.r, "to", light.color.r, "time", LightTweenTime, "onupdate", "tweenValueLightColorR"));
						}
						if (directionalLight.color.g != light.color.g)
						{
							iTween.ValueTo(gameObject, iTween.Hash("from", directionalLight.color.g, "to", light.color.g, "time", LightTweenTime, "onupdate", "tweenValueLightColorG"));
						}
						if (directionalLight.color.b != light.color.b)
						{
                        iTween.ValueTo(gameObject, iTween.Hash("from", directionalLight.color.b, "to", light.color.b, "time", LightTweenTime, "onupdate", "tweenValueLightColorB"));
						}
						if (directionalLight.color.a != light.color.a)
						{
							iTween.ValueTo(gameObject, iTween.Hash("from", directionalLight.color.a, "to", light.color.a, "time", LightTweenTime, "onupdate", "tweenValueLightColorA"));
						}
						if (directionalLight.intensity != light.intensity)
						{
							iTween.ValueTo(gameObject, iTween.Hash("from", directionalLight.intensity, "to", light.intensity, "time", LightTweenTime, "onupdate", "tweenValueLightIntensity"));
						}
                    }
                }
            }
			
			UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration aber = GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
			if (aber != null)
			{
				// The vignette and chromatic aberration effect is enabled only for the Dead type.
				aber.enabled = (currentType == Type.Dead);
			}

            // Ambient color and intensity come from an AmbientLightDefine on the same child and go
            // into RenderSettings, which affects the whole scene.
            AmbientLightDefine define = transform.GetComponent<AmbientLightDefine>();

            if (define != null)
            {
                if (isAnimation == false)
                {
                    RenderSettings.ambientLight = define.LightColor;
                    RenderSettings.ambientIntensity = define.Intensity;
                }
                else
                {
					if (RenderSettings.ambientLight.r != define.LightColor.r)
					{
						iTween.ValueTo(gameObject, iTween.Hash("from", RenderSettings.ambientLight.r, "to", define.LightColor.r, "time", LightTweenTime, "onupdate", "tweenValueAmbientColorR"));
					}
					if (RenderSettings.ambientLight.g != define.LightColor.g)
					{
						iTween.ValueTo(gameObject, iTween.Hash("from", RenderSettings.ambientLight.g, "to", define.LightColor.g, "time", LightTweenTime, "onupdate", "tweenValueAmbientColorG"));
					}
					if (RenderSettings.ambientLight.b != define.LightColor.b)
					{
						iTween.ValueTo(gameObject, iTween.Hash("from", RenderSettings.ambientLight.b, "to", define.LightColor.b, "time", LightTweenTime, "onupdate", "tweenValueAmbientColorB"));
					}
					if (RenderSettings.ambientLight.a != define.LightColor.a)
					{
						iTween.ValueTo(gameObject, iTween.Hash("from", RenderSettings.ambientLight.a, "to", define.LightColor.a, "time", LightTweenTime, "onupdate", "tweenValueAmbientColorA"));
					}
					if (RenderSettings.ambientIntensity != define.Intensity)
					{
						iTween.ValueTo(gameObject, iTween.Hash("from", RenderSettings.ambientIntensity, "to", define.Intensity, "time", LightTweenTime, "onupdate", "tweenValueAmbientIntensity"));
                    }
                }
            }
        }

        // The option is checked on every call, even when settings is null.
        Option option = GetOption(currentType);
        if (currentOption != option)
        {
            currentOption = option;

            // エフェクト切り替え
            foreach (Option e in Enum.GetValues(typeof(Option)))
            {
                // Every Option value is looked up by name, so a child named None would be the one
                // shown when the option is None.
                Transform transEffect = this.transform.Find(e.ToString());
                if (transEffect != null)
                {
                    transEffect.gameObject.SetActive((option == e) ? true : false);
                }
            }
        }
    }

	#region Tween
	private void tweenValueLightIntensity(float value)
	{
		if (directionalLight != null) {
			directionalLight.intensity = value;
		}
	}
	private void tweenValueLightColorR(float value)
	{
		if (directionalLight != null) {
			// Color is a struct, so the channel is changed on a copy and written back; assigning
			// to directionalLight.color.r directly would not compile.
			Color color = directionalLight.color;
			color.r = value;
			directionalLight.color = color;
		}
	}
	private void tweenValueLightColorG(float value)
	{
		if (directionalLight != null) {
			Color color = directionalLight.color;
			color.g = value;
			directionalLight.color = color;
		}
	}
	private void tweenValueLightColorB(float value)
	{
		if (directionalLight != null) {
			Color color = directionalLight.color;
			color.b = value;
			directionalLight.color = color;
		}
	}
	private void tweenValueLightColorA(float value)
	{
		if (directionalLight != null) {
			Color color = directionalLight.color;
			color.a = value;
			directionalLight.color = color;
		}
	}

	private void tweenValueAmbientColorR(float value)
	{
		// Same read-modify-write as the light callbacks, applied to the scene-wide ambient color;
		// RenderSettings is static, so no null check is needed.
		Color color = RenderSettings.ambientLight;
		color.r = value;
		RenderSettings.ambientLight = color;
	}
	private void tweenValueAmbientColorG(float value)
	{
		Color color = RenderSettings.ambientLight;
		color.g = value;
		RenderSettings.ambientLight = color;
	}
	private void tweenValueAmbientColorB(float value)
	{
		Color color = RenderSettings.ambientLight;
		color.b = value;
		RenderSettings.ambientLight = color;
	}
	private void tweenValueAmbientColorA(float value)
	{
		Color color = RenderSettings.ambientLight;
		color.a = value;
		RenderSettings.ambientLight = color;
	}
	private void tweenValueAmbientIntensity(float value)
	{
		RenderSettings.ambientIntensity = value;
	}
	#endregion

    public static Option GetOption(Type type)
    {
        // On a star day outside, Firefly wins over every type and weather. Otherwise weather
        // effects appear only for the listed types: Night with Rain gives Rain, while Fine with
        // Rain gives None.
        if (WorldData.SaveData.Today.IsStarDay)
        {
            if (AreaData.IsOutsideOption(WorldData.LoadCurrentAreaName))
            {
                return Option.Firefly;
            }
        }

        switch (type)
        {
            case Type.Night:
            case Type.Midnight:
            case Type.Dead:
            case Type.ShadyForest:
            case Type.DuskyForest:
            case Type.DarkForest:
            case Type.Cloudy:
                switch (WorldData.CurrentWeather)
                {
                    case WeatherData.WeatherType.Rain: return Option.Rain;
                    case WeatherData.WeatherType.Snow: return Option.Snow;
                    case WeatherData.WeatherType.Mist: return Option.Haze;
                    case WeatherData.WeatherType.Fog: return Option.Fog;
                    // Forest and cave weathers all show as haze.
                    case WeatherData.WeatherType.ShadyForest: return Option.Haze;
                    case WeatherData.WeatherType.DuskyForest: return Option.Haze;
                    case WeatherData.WeatherType.DarkForest: return Option.Haze;
                    case WeatherData.WeatherType.ShadyCave: return Option.Haze;
                    case WeatherData.WeatherType.DuskyCave: return Option.Haze;
                    case WeatherData.WeatherType.DarkCave: return Option.Haze;
                }
                break;
        }
        return Option.None;
    }

    public static Type GetCameraType()
    {
        // Priority is dead view first, then indoors (always Clear), then weather and time; with no
        // player data the first two checks are skipped.
        HumanData player = WorldData.PlayerData;
        if (player != null)
        {
			if (player.IsDeadViewPC) {
				return Type.Dead;
			}
            if (AreaData.IsInside(player.NowArea) == true)
            {
                return Type.Clear;
            }
        }

        GameDate today = WorldData.SaveData.Today;
        WeatherData.WeatherType weatherType = WorldData.CurrentWeather;

        switch (weatherType)
        {
            case WeatherData.WeatherType.Fine:
            case WeatherData.WeatherType.Clear:
            case WeatherData.WeatherType.Cloudy:
            case WeatherData.WeatherType.Rain:
            case WeatherData.WeatherType.Snow:
            case WeatherData.WeatherType.Mist:
            case WeatherData.WeatherType.Fog:
                // A star day makes every open-sky weather Midnight. A white night returns a
                // daytime type for Morning, Afternoon, Evening and Night, so those hours never
                // reach the night check.
                if (today.IsStarDay == true)
                {
                    return Type.Midnight;
                }
                else if (today.IsWhiteNight == true)
                {
                    switch (today.ValueHour)
                    {
                        case GameDate.Hour.Morning: return Type.Morning;
                        case GameDate.Hour.Afternoon: return Type.Clear;
                        case GameDate.Hour.Evening: return Type.Evening;
                        case GameDate.Hour.Night: return Type.Evening;
                    }
                }
                if (today.ValueHour == GameDate.Hour.Night)
                {
                    // The Second and Third koku of the night are Midnight; any other koku is
                    // Night.
                    switch (today.ValueKoku)
                    {
                        default: return Type.Night;
                        case GameDate.Koku.Second: return Type.Midnight;
                        case GameDate.Koku.Third: return Type.Midnight;
                    }
                }
                else if (weatherType == WeatherData.WeatherType.Fine || weatherType == WeatherData.WeatherType.Clear)
                {
                    switch (today.ValueHour)
                    {
                        case GameDate.Hour.Morning: return Type.Morning;
                        case GameDate.Hour.Afternoon: return (weatherType == WeatherData.WeatherType.Fine) ? Type.Fine : Type.Clear;
                        case GameDate.Hour.Evening:
                            // The Third and Fourth koku of the evening step toward night; other
                            // koku stay Evening.
                            switch (today.ValueKoku)
                            {
                                default: return Type.Evening;
                                case GameDate.Koku.Second: return Type.Evening;
                                case GameDate.Koku.Third: return Type.EveningToNight1;
                                case GameDate.Koku.Fourth: return Type.EveningToNight2;
                            }
                    }
                }
                else if (weatherType == WeatherData.WeatherType.Cloudy)
                {
                    return Type.Cloudy;
                }
                // Rain, Snow, Mist and Fog outside the night, and any hour not handled above,
                // break out to the Cloudy default at the end.
                break;
            // Forest and cave weathers map to the Type of the same name, whatever the date.
            case WeatherData.WeatherType.ShadyForest:
                return Type.ShadyForest;
            case WeatherData.WeatherType.DuskyForest:
                return Type.DuskyForest;
            case WeatherData.WeatherType.DarkForest:
                return Type.DarkForest;
            case WeatherData.WeatherType.ShadyCave:
                return Type.ShadyCave;
            case WeatherData.WeatherType.DuskyCave:
                return Type.DuskyCave;
            case WeatherData.WeatherType.DarkCave:
                return Type.DarkCave;
        }

        return Type.Cloudy;
    }

    public static GameObject Create()
    {
        // Returns whatever ResourceLoad.Camera gives for the name AreaCamera.
        return ResourceLoad.Camera("AreaCamera");
    }
}
