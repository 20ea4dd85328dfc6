/*
 * Orbits a camera around a platform object using touch swipes. Each frame the horizontal swipe
 * speed turns the platform about its vertical axis, plus a steady drift. The camera sits behind
 * and above the platform at a pitch that eases back to its starting value. Swipe momentum is kept
 * in touchDeltaPosition between frames and fades once the finger lifts, and the mouse wheel
 * changes the distance.
 */
using UnityEngine;

public class AngarCamera : MonoBehaviour
{
	
	public GameObject platform;

	public float distance = 5f;
	public float xSpeed = 10f;
	public float ySpeed = 10f;

	public float yMinLimit = 15f;
	public float yMaxLimit = 45f;

	public float distanceMin = 8f;
	public float distanceMax = 15f;

	float y_const;
	float x;
	float y;

	Vector2 touchDeltaPosition;
    protected bool IsInRotationMode;

	void Start()
	{
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;

		y_const = y;
	}
	
	void Update()
	{



		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
		{

			touchDeltaPosition = Input.GetTouch(0).deltaPosition;
		}else{


			if(touchDeltaPosition.x > 0){
				// Moves the last swipe toward zero by 5 units per second, so the spin keeps some
				// momentum after release.
				touchDeltaPosition.x -=  Time.deltaTime * 5f;
			}
			if(touchDeltaPosition.x < 0){
				touchDeltaPosition.x +=  Time.deltaTime * 5f;
			}
			touchDeltaPosition.y = 0;
			
		}


		if(touchDeltaPosition.x > 6){
			touchDeltaPosition.x = 6;
		}
		
		if(touchDeltaPosition.x < -6){
			touchDeltaPosition.x = -6;
		}

		if (platform != null)
		{
			// Example: a delta of 6 with xSpeed 10 and distance 8 adds 9.6 degrees per frame. The
			// deltaTime term adds a constant drift even when there is no swipe.
			x += touchDeltaPosition.x * xSpeed * distance * 0.02f - Time.deltaTime * 10;
			y -= touchDeltaPosition.y * ySpeed * 0.02f;
		}
		
		y = ClampAngle(y, yMinLimit, yMaxLimit);
		
		Quaternion rotation = Quaternion.Euler(0, -x, 0);
		Quaternion rotation_cam = Quaternion.Euler(y, 0,0);

		// distance starts at 5, but this clamp raises it to distanceMin (8) on the first frame.
		distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5, distanceMin, distanceMax);

		Vector3 negDistance = new Vector3(0.0f, 0.4f, -distance);
		Vector3 position = rotation_cam * negDistance + platform.transform.position;
		
		transform.rotation = rotation_cam;
		transform.position = position;
		platform.transform.rotation = rotation;

		if(y != y_const){
			y = Mathf.Lerp(y,y_const,Time.deltaTime*2);
		}
	}
	
	/// <summary>
	/// Wraps by at most one turn, then clamps. With the default limits, -370 becomes -10 and then
	/// 15.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360)
		{
			angle += 360;
		}

		if (angle > 360)
		{
			angle -= 360;
		}

		return Mathf.Clamp(angle, min, max);
	}



}
