using UnityEngine;

public class Look_at : MonoBehaviour 
{
	[HideInInspector]
	public GameObject Look_Target; // Target for Canvas will be Camera.
	public GameObject Pos_target; // Position to folow 
	public float Height_offset; // height follow

	public bool isMirror; // Canvas look left

	void Start()
	{
		Look_Target = Camera.main.gameObject;
	}
	
	void OnBecameVisible()
	{
		// If find for render Canvas enabled
		
		enabled = true;
	}
	
	/// <summary>
	/// Stays enabled while following a target so its position keeps updating offscreen.
	/// </summary>
	void OnBecameInvisible()
	{
		// If dont find for render Canvas disabled, unless it follows a target
		
		enabled = Pos_target;
	}
		
	void Update()
	{
		// position folow player
		
		if (Pos_target)
		{
			transform.position = new Vector3 (Pos_target.transform.position.x, Pos_target.transform.position.y + Height_offset, Pos_target.transform.position.z);
		}
		
		if (isMirror) // rotate for menu all time nevigation.
		{
			// Only yaw is kept so the canvas stays upright; mirror mode faces away from the
			// camera, turned 180 degrees.
			transform.rotation = Quaternion.Euler (0, Quaternion.LookRotation(transform.position - Look_Target.transform.position).eulerAngles.y , 0);
		}
		else // rotate for Canvas.
		{
			transform.rotation = Quaternion.Euler (0, Quaternion.LookRotation(Look_Target.transform.position - transform.position).eulerAngles.y  , 0);
		}
	}
}
