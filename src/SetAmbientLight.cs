/*
 * Holds an inspector-set color and exposes it read-only; its Update is empty, so the component
 * changes nothing by itself, in play mode or in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetAmbientLight : MonoBehaviour
{
    [SerializeField]
    private Color _lightColor = Color.white;


    // -------------------------------------------------------------------------
    // プロパティ
    // -------------------------------------------------------------------------
    public Color LightColor
    {
        get { return _lightColor; }
    }

    // -------------------------------------------------------------------------
    // メソッド
    // -------------------------------------------------------------------------

    void Update()
    {
    }

   
}
