using System;
using UnityEngine;

/// <summary>
/// Put on a collaboration button: the button is offered only in the languages listed here.
/// </summary>
public class CollaborationLanguage : MonoBehaviour
{
	public Languages[] EnableLanguages;

	public bool IsEnable
	{
		get { return EnableLanguages != null && Array.IndexOf(EnableLanguages, LanguageSettings.CurrentLanguage) >= 0; }
	}
}
