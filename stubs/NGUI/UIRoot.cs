// NGUI stand-in: UIRoot marks the top of a scene's UI hierarchy.
using UnityEngine;

public class UIRoot : MonoBehaviour { }
