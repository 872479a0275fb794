/*
 * Animates a water shader by writing a wrapped offset vector to the _WaveOffset property of the
 * shared material each frame, in the editor as in play mode; every renderer sharing that material
 * sees the change.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RiverWater : MonoBehaviour
{

    // waveSpeed = {left, top, right, bottom}
    [SerializeField]
    private Vector4 _waveSpeed;
    [SerializeField]
    private float _waveScale = 0.03f;
    [SerializeField]
    private float _testSpeed;

    private Renderer cacheRenderer;

    // -------------------------------------------------------------------------
    // メソッド
	// -------------------------------------------------------------------------

    private Renderer getRenderer()
    {
        if (cacheRenderer == null)
        {
            cacheRenderer = GetComponent<Renderer>();
        }
        return cacheRenderer;
    }

    void Start()
    {
    }

    void Update()
    {
        Renderer renderer = getRenderer();
        if (renderer == null)
        {
            return;
        }
        Material sharedMaterial = renderer.sharedMaterial;
        if (sharedMaterial == null)
        {
            return;
        }

        Vector4 waveScale4 = new Vector4(_waveScale, _waveScale, _waveScale * 0.4F, _waveScale * 0.45F);

        double t = Time.timeSinceLevelLoad / 20.0;
        // Each component is speed times scale times seconds over 20, wrapped by IEEERemainder into
        // -0.5..0.5: speed 10 with scale 0.03 after 80 s gives 1.2, stored as 0.2.
        Vector4 waveOffset = new Vector4(
            (float)System.Math.IEEERemainder(_waveSpeed.x * waveScale4.x * t, 1.0),
            (float)System.Math.IEEERemainder(_waveSpeed.y * waveScale4.y * t, 1.0),
            (float)System.Math.IEEERemainder(_waveSpeed.z * waveScale4.z * t, 1.0),
            (float)System.Math.IEEERemainder(_waveSpeed.w * waveScale4.w * t, 1.0));

        // _testSpeed is added after wrapping, so y and z can leave that range.
        waveOffset.y += _testSpeed;
        waveOffset.z += _testSpeed;

        sharedMaterial.SetVector("_WaveOffset", waveOffset);

    }

}
