// NGUI stand-in: UIButton, a clickable widget (the scripts only name the type).
using UnityEngine;

public class UIButton : MonoBehaviour { }
