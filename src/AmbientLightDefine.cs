/*
 * Stores an inspector-set color and intensity and exposes both read-only; SwitchWeatherTest reads
 * LightColor from the first one found under the active weather object.
 */
using UnityEngine;

public class AmbientLightDefine : MonoBehaviour
{
    [SerializeField]
    private Color _lightColor = Color.white;
    [SerializeField]
    private float _intensity = 1.0f;
    

    // -------------------------------------------------------------------------
    // プロパティ
    // -------------------------------------------------------------------------
    public Color LightColor
    {
        get { return _lightColor; }
    }

    public float Intensity
    {
        get { return _intensity; }
    }
    
}
