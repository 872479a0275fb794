/*
 * Every frame, in the editor and in play mode, activates the one of three weather objects chosen
 * by _weather and deactivates the other two. It then copies the LightColor of the first
 * AmbientLightDefine under the active object into the scene's ambient light.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SwitchWeatherTest : MonoBehaviour
{
    // -------------------------------------------------------------------------
    // 列挙型
    // -------------------------------------------------------------------------
    private enum Weather
    {
        Fine = 0,
        Cloudy = 1,
        Night = 2
    }
    // -------------------------------------------------------------------------
    // フィールド
    // -------------------------------------------------------------------------
    [SerializeField]
    private Weather _weather;
    // 有効にするオブジェクト
    [SerializeField]
    private GameObject _fineObj;
    [SerializeField]
    private GameObject _cloudyObj;
    [SerializeField]
    private GameObject _nightObj;


    void Update()
    {
        // Each case sets all three objects so that one left active from an earlier choice is
        // switched off.
        switch (_weather)
        {
            case Weather.Fine:
                _fineObj.SetActive(true);
                _cloudyObj.SetActive(false);
                _nightObj.SetActive(false);
                // チェック
                SetAmbientLightColor(_fineObj);
                break;
            case Weather.Cloudy:
                _fineObj.SetActive(false);
                _cloudyObj.SetActive(true);
                _nightObj.SetActive(false);
                // チェック
                SetAmbientLightColor(_cloudyObj);
                break;
            case Weather.Night:
                _fineObj.SetActive(false);
                _cloudyObj.SetActive(false);
                _nightObj.SetActive(true);
                // チェック
                SetAmbientLightColor(_nightObj);
                break;
        }
    }

    // 子オブジェクトのコンポーネントを探して、値を取得して代入
    void SetAmbientLightColor(GameObject root)
    {
        // Activation comes first because GetComponentsInChildren skips inactive objects by
        // default; the root itself is included, and with no define found the ambient light stays
        // as it was.
        AmbientLightDefine[] defines = root.GetComponentsInChildren<AmbientLightDefine>();

        if (defines.Length > 0)
        {
            RenderSettings.ambientLight = defines[0].LightColor;
        }
    }
    
}
