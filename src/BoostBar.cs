using UnityEngine;

public class BoostBar : MonoBehaviour {

	public UISlider slider;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// The slider is written only when the value changes, avoiding redundant NGUI updates each
		// frame.
		float leftBoost = WorldData.SaveData.LeftBoost;
		
		if(this.slider.value != leftBoost) {
			slider.value = leftBoost;
		}
	}
}
