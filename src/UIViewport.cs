using UnityEngine;

/// <summary>
/// This script transfers the position of the 2 Transforms to the 2 viewport corners of the camera (top left and bottom right).
/// You may have wondered how it is possible to create a medieval game -- one where the top of the screen shows the sky while the
/// bottom of the screen shows a tiled floor -- and have it work on any device. You simply can't use an orthographic camera in
/// this case.
/// This script offers an elegant solution: it adjusts the camera's viewing rectangle (camera.rect) in such a way that the camera
/// can't possibly fail to show the two Transforms you associate with it. If the Transforms are the top left and bottom right
/// corners of your constructed 2D world, then you will be guaranteed to see that world no matter the aspect ratio of the device.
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
		mCam = GetComponent<Camera>();
	
		if (sourceCamera == null)
			sourceCamera = Camera.main;
	}

	/// <summary>
	/// Runs in LateUpdate so the marker transforms have already moved this frame.
	/// </summary>
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
 
			// Viewport rects start at bottom left, so x comes from the top-left marker and y from
			// the bottom-right one. Example: tl (100, 600) and br (500, 200) on an 800x800 screen
			// give (0.125, 0.25, 0.5, 0.5).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			float size = fullSize * rect.height;

			// Writes only on change, so per-frame assignments are skipped.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
