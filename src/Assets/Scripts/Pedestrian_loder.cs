using UnityEngine;

public class Pedestrian_loder : MonoBehaviour
{
	public Animator anim;

	public Look_at scr_Look_at;

	private void OnBecameVisible()
	{
		if ((bool)anim)
		{
			anim.enabled = false;
		}
		if ((bool)scr_Look_at)
		{
			scr_Look_at.enabled = true;
		}
	}

	private void OnBecameInvisible()
	{
		if ((bool)anim)
		{
			anim.enabled = true;
		}
		if ((bool)scr_Look_at)
		{
			scr_Look_at.enabled = false;
		}
	}
}
