/*
 * Sets the local position in Awake: Japanese uses Japanese, and every other language uses English.
 */
using UnityEngine;

public class BilingualPositionSwitcher : MonoBehaviour
{
	[SerializeField]
	private Vector3 Japanese;

	[SerializeField]
	private Vector3 English;

	private void Awake()
	{
		base.gameObject.transform.localPosition = ((!LanguageSettings.IsJapanese) ? this.English : this.Japanese);
	}
}
