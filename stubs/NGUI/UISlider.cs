// NGUI stand-in: UISlider, a progress bar the player can drag.
public class UISlider : UIProgressBar { }
