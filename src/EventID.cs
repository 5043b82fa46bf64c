/*
 * Tutorial event ids named outside the tutorial data. The VIP and gift pop-ups wait until the
 * whole tutorial is finished, so SHOW_VIP_POPUP is its last id.
 */
public enum EventID
{
	SHOW_VIP_POPUP = HardcodeTutorialEventSelector.TUTORIAL_MAX_ID,
}
