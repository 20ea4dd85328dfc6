/*
 * Dashboard texts and images for speed, gear, tachometer needle and shift bar.
 */
using UnityEngine.UI;

[System.Serializable]
public class VehicleUI {
	public Text speedText;
	public Text gearText;
	public Image tachometerNeedle;
	public Image barShiftGUI;
}
