/*
 * Each frame, places an indicator over a tracked world target when the target is on screen.
 * Otherwise it clamps the indicator to a screen edge and rotates it toward the target. A visible
 * target gets a 0.3 scale and is lifted by offset_y; an off-screen target gets a 0.7 scale. The
 * distance text, measured from father_distance, shows only while the target is visible.
 * Set_track_target swaps both transforms and toggles the image and the text to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class Target_track : MonoBehaviour
{
	public float offset_y;
	public Transform target;
	public Transform indicator_target;
	public Image image_target;

	public Transform father_distance;
	public Text text_distance;
	private bool isVisible;
	private Vector3 scale03 = new Vector3(0.3f, 0.3f, 0.3f);
	private Vector3 scale07 = new Vector3(0.7f, 0.7f, 0.7f);

	// Use this for initialization
	void Start ()
	{
		if(!target)
		{
			image_target.gameObject.SetActive(false);
			text_distance.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(target)
		{
			Vector3 screenPosition = Camera.main.WorldToScreenPoint(target.position);
			Debug.Log("screenPosition = " + screenPosition);
			// A negative z here means the target is behind the camera, where the screen
			// coordinates come out mirrored.
			Vector3 targetVec = Camera.main.transform.InverseTransformPoint(target.position);
			Vector3 _scale_target = scale07;
			
			Vector2 position = Vector2.zero;
			float angle = 0;
			isVisible = true;
			
			// The angle is 180 above the top edge, 90 past the right edge and -90 past the left
			// edge. The x checks run last, so a corner takes the side angle: a target past the
			// top-right corner gets 90.
			if (screenPosition.y > Screen.height)
			{
				position.y = Screen.height;
				isVisible = false;
				angle = 180f;
			}
			else if (screenPosition.y < 0)
			{
				position.y = 0;
				isVisible = false;
			}
			else
			{
				position.y = screenPosition.y;
			}
			
			
			if (screenPosition.x > Screen.width)
			{
				position.x = Screen.width;
				isVisible = false;
				angle = 90f;
			}
			else if (screenPosition.x < 0)
			{
				position.x = 0;
				isVisible = false;
				angle = -90f;
			}
			else
			{
				position.x = screenPosition.x;
			}
			
			
			// A target behind the camera is pinned to the bottom edge, and its x is mirrored. For
			// example, screen x 200 on a width of 1000 becomes 800, and a target off the left edge
			// goes to the right edge.
			if (targetVec.z < 0)
			{
				position.y = 0;
				angle = 0;
				
				isVisible = false;

				if(screenPosition.x > Screen.width)
				{
					position.x = 0;
				}
				else if (screenPosition.x < 0)
				{
					position.x = Screen.width;
				}
				else
				{
					position.x = Screen.width - screenPosition.x;
				}
			}
			
			
			if(isVisible)
			{
				position.y = position.y + offset_y;
				_scale_target = scale03;
			}

			indicator_target.localScale = _scale_target;
			indicator_target.transform.rotation = Quaternion.Euler(0, 0, angle);
			indicator_target.transform.position = position;

			if(father_distance)
			{
				if(isVisible)
				{
					if(!text_distance.gameObject.activeSelf)
						text_distance.gameObject.SetActive(true);
					// The cast truncates the distance to whole metres.
					text_distance.text = (int)Vector3.Distance(father_distance.position, target.position) + " m";
				}
				else
				{
					if(text_distance.gameObject.activeSelf)
						text_distance.gameObject.SetActive(false);
				}
			}
			else
			{
				if(text_distance.gameObject.activeSelf)
					text_distance.gameObject.SetActive(false);
			}
		}
	}

	public void Set_track_target(Transform _target, Transform _father_distance)
	{
		target = _target;
		if(_target)
			image_target.gameObject.SetActive(true);
		else
			image_target.gameObject.SetActive(false);

		father_distance = _father_distance;
		if(_father_distance)
			text_distance.gameObject.SetActive(true);
		else
			text_distance.gameObject.SetActive(false);
	}
}
