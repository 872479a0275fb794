// Stand-in for NGUI's UISlider: a progress bar that the player drags (value and onChange from UIProgressBar).
public class UISlider : UIProgressBar {
}
