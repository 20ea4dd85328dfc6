/*
 * Hitches a trailer to a car with a hinge joint. Entering a trigger named "Trailer_connector"
 * stores its parent's Rigidbody and allows a connection. Pressing T toggles between two states:
 * connected, with the support colliders off and the wheel colliders on, and disconnected, the
 * reverse.
 */
using UnityEngine;

public class Trailer : MonoBehaviour
{
	public Collider[] support;
	public WheelCollider[] wheelColliders;
	public bool isConnect;
	public bool isCanConnect;
	private HingeJoint hingeJoint;
	private Rigidbody carRB;

	void Start()
	{
		for(int i= 0; i < wheelColliders.Length; i++)
			wheelColliders[i].enabled = false;
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.T))
			Connect();

		// If the joint is gone while isConnect is still true, Connect takes its second branch and
		// returns the trailer to the disconnected state.
		if(isConnect &&!hingeJoint)
			Connect();
	}

	/// <summary>
	/// Connects only when a connector is in range and the trailer is not connected. Any other call
	/// disconnects, and connecting is allowed again only if carRB is still set.
	/// </summary>
	void Connect()
	{
		if(isCanConnect && !isConnect)
		{
			CreateHingleJoint();
			hingeJoint.connectedBody = carRB;
			isCanConnect = false;
			isConnect = true;
			for(int i= 0; i < support.Length; i++)
				support[i].enabled = false;
			for(int i= 0; i < wheelColliders.Length; i++)
				wheelColliders[i].enabled = true;
		}
		else
		{
			isConnect = false;
			isCanConnect = carRB != null;
			Destroy(hingeJoint);
			for(int i= 0; i < support.Length; i++)
				support[i].enabled = true;
			for(int i= 0; i < wheelColliders.Length; i++)
				wheelColliders[i].enabled = false;
		}
	}

	//Trailer_connector
	void OnTriggerEnter(Collider other)
	{
		if(other.name == "Trailer_connector")
		{
			carRB = other.transform.parent.GetComponent<Rigidbody>();
			isCanConnect = true;
		}
	}
	void OnTriggerExit(Collider other)
	{
		if(other.name == "Trailer_connector")
		{
			carRB = null;
			isCanConnect = false;
		}
	}

	public float trt = 1000;
	/// <summary>
	/// Adds the joint to the parent object, pivoting about the vertical axis with a damper of 100
	/// and a swing limited to -60 to 60 degrees. spring and limits are structs, so their copies are
	/// edited and then assigned back.
	/// </summary>
	void CreateHingleJoint()
	{
		hingeJoint = transform.parent.gameObject.AddComponent<HingeJoint>();
		JointSpring js = hingeJoint.spring;
		JointLimits jl = hingeJoint.limits;

		hingeJoint.anchor = new Vector3(0, -0.27f, 3);
		hingeJoint.axis = new Vector3(0, 1, 0);

		hingeJoint.useSpring = true;
		js.damper = 100;
		hingeJoint.spring = js;

		hingeJoint.useLimits = true;
		jl.min= -60;
		jl.max= 60;
		hingeJoint.limits = jl;

		hingeJoint.enableCollision = true;
	}
}
