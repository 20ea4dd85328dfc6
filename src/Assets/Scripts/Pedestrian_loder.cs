/*
 * Swaps components on visibility: when the renderer becomes visible the Animator is disabled and
 * Look_at enabled, and the reverse when it becomes invisible.
 */
using UnityEngine;

public class Pedestrian_loder : MonoBehaviour
{
	public Animator anim;

	public Look_at scr_Look_at;

	private void OnBecameVisible()
	{
		if (anim)
		{
			anim.enabled = false;
		}
		if (scr_Look_at)
		{
			scr_Look_at.enabled = true;
		}
	}

	private void OnBecameInvisible()
	{
		if (anim)
		{
			anim.enabled = true;
		}
		if (scr_Look_at)
		{
			scr_Look_at.enabled = false;
		}
	}
}
