/*
 * Blends an Animator's head look-at IK toward a target. In OnAnimatorIK the weight eases toward 1
 * while the target is within viewDistance and inside viewAngle of the forward axis, and eases
 * toward 0 otherwise. Take_head_target sets the target directly when there is none. Otherwise it
 * queues next_target, and the current weight fades to 0 before the switch. Clearing
 * isLook_to_target fades the weight out and then drops the target.
 */
using UnityEngine;

public class Head_track : MonoBehaviour
{
	public float viewDistance = 100f;

	public float viewAngle = 75f;

	public float speed_look = 1.5f;

	public bool isTimer_Head_Look;

	public Transform target;

	[HideInInspector]
	public bool isLook_to_target = true;

	private Transform next_target;

	private Animator anim;

	private Vector3 dirToTarget;

	private float angleBetweenThisToTarget;

	private Timer_manager timer = new Timer_manager();

	private bool isLook_to_next_target;

	private float look_weight;

	public void Start()
	{
		anim = GetComponent<Animator>();
	}

	private void OnAnimatorIK()
	{
		if (!target)
		{
			return;
		}
		if (isLook_to_target)
		{
			if (!isLook_to_next_target)
			{
				// With the timer option on, looking is turned off once Update_timer returns false.
				if (isTimer_Head_Look && !timer.Update_timer())
				{
					isLook_to_target = false;
				}
				if (CanSeeTarget())
				{
					if (look_weight < 1f)
					{
						// Eases by a fraction of the gap each frame: from 0 with dt 0.02 and speed
						// 1.5 the weight becomes 0.03. The 0.95 snap ends the slow approach to 1.
						look_weight = Mathf.Lerp(look_weight, 1f, Time.deltaTime * speed_look);
						if (look_weight > 0.95f)
						{
							look_weight = 1f;
						}
					}
				}
				else if (look_weight > 0f)
				{
					// Fading out runs 1.5 times faster than fading in, and snaps to 0 below 0.05.
					look_weight = Mathf.Lerp(look_weight, 0f, Time.deltaTime * speed_look * 1.5f);
					if (look_weight < 0.05f)
					{
						look_weight = 0f;
					}
				}
			}
			else if (look_weight >= 0f)
			{
				look_weight = Mathf.Lerp(look_weight, 0f, Time.deltaTime * speed_look * 1.5f);
				if (look_weight < 0.05f)
				{
					look_weight = 0f;
					anim.SetLookAtWeight(0f);
					isLook_to_next_target = false;
					// The queued target is swapped in only after the weight has reached 0, so the
					// head does not jump between targets.
					target = next_target;
				}
			}
		}
		else if (look_weight > 0f)
		{
			look_weight = Mathf.Lerp(look_weight, 0f, Time.deltaTime * speed_look);
			if (look_weight < 0.05f)
			{
				look_weight = 0f;
				anim.SetLookAtWeight(0f);
				target = null;
			}
		}
		if (target)
		{
			anim.SetLookAtWeight(look_weight);
			anim.SetLookAtPosition(target.position);
		}
	}

	private bool CanSeeTarget()
	{
		if (Vector3.Distance(base.transform.position, target.position) <= viewDistance)
		{
			dirToTarget = (target.position - base.transform.position).normalized;
			// The angle is measured from forward, so viewAngle 75 gives a 150-degree cone.
			angleBetweenThisToTarget = Vector3.Angle(base.transform.forward, dirToTarget);
			if (angleBetweenThisToTarget < viewAngle)
			{
				return true;
			}
		}
		return false;
	}

	public void Take_head_target(Transform _target)
	{
		// A target with the same name as this object clears the target instead of setting it.
		if (_target.name == base.gameObject.name)
		{
			target = null;
		}
		else if (!target)
		{
			target = _target;
		}
		else
		{
			next_target = _target;
			isLook_to_next_target = true;
		}
	}
}
