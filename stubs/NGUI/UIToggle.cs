// NGUI stand-in: UIToggle, a check box (the scripts only name it and switch it off).
using UnityEngine;

public class UIToggle : MonoBehaviour { }
