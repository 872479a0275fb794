/*
 * Base for list cells; its virtual click handler plays the "se_node" sound effect.
 */
using UnityEngine;

/// <summary>
/// リスト項目基底クラス
/// </summary>
public abstract class AbstractListCell : AbstractWidget {

	protected AbstractListCell() {}
	
	public virtual void OnClick() {
		playSE("se_node");
	}
}
