/*
 * Scrolls the main texture of this object's material by fixed U and V amounts each physics step;
 * only positive speeds are applied, so zero or negative values leave that axis still.
 */
using UnityEngine;

public class texSlider : MonoBehaviour
{


    [SerializeField]
    private float _scrollSpeedU = 0.01f;
    [SerializeField]
    private float _scrollSpeedV = 0.01f;

	// -------------------------------------------------------------------------
	// メソッド
	// -------------------------------------------------------------------------

	void Start()
	{
        if( GetComponent<Renderer>().material == null ){
            Debug.Log ( "object material doesn't exist!" );
        }
	}

	void FixedUpdate()
    {

        // Reading Renderer.material gives this renderer its own material instance, so the scroll
        // affects only this object, and the offset keeps growing without being wrapped.
        Vector2 scroll = GetComponent<Renderer>().material.mainTextureOffset;

        // x増加
        if (_scrollSpeedU > 0.0f)
        {
            scroll.x += _scrollSpeedU;
        }

        // y増加
        if (_scrollSpeedV > 0.0f)
        {
            scroll.y += _scrollSpeedV;
        }

        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", scroll);

    }
    
}
