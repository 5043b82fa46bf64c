/*
 * Fits this camera's viewport between two world markers: each late update it projects topLeft and
 * bottomRight through sourceCamera (the main camera if none is set) to screen space, turns them
 * into a normalised rect, and sets the orthographic size to fullSize times that rect's height.
 */
using UnityEngine;

/// <summary>
/// This script will let you link the viewport to a target
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate () 
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// E.g. on a 1000x800 screen with markers at (100,700) and (500,300), the rect is (0.1,
			// 0.375, 0.4, 0.5), giving orthographic size 0.5 when fullSize is 1.
			Rect r = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x-tl.x) / Screen.width, (tl.y-br.y) / Screen.height);
			float orthoSize = fullSize * r.height;

			if (r != mCam.rect) mCam.rect = r;
			if (mCam.orthographicSize != orthoSize) mCam.orthographicSize = orthoSize;
		}
	}
}
