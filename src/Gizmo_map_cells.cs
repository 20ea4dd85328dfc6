/*
 * Draws editor-only gizmo lines between pairs of consecutive children under this object's first
 * and second child groups, using gizmo_color.
 */
using UnityEngine;

public class Gizmo_map_cells : MonoBehaviour {

	public Color gizmo_color = Color.blue; // Gizmo object color.

	void OnDrawGizmos()
	{
		// Pairs children 0-1, 2-3 and so on; the t + 1 bound skips an odd last child, so five
		// children draw two lines.
		for (int t = 0; t + 1 < transform.GetChild (0).childCount; t += 2) 
		{		
			Gizmos.color = gizmo_color;
			Gizmos.DrawLine (transform.GetChild (0).GetChild (t).position, transform.GetChild (0).GetChild (t + 1).position);
		}

		for (int t = 0; t + 1 < transform.GetChild (1).childCount; t += 2) 
		{		
			Gizmos.color = gizmo_color;
			Gizmos.DrawLine (transform.GetChild (1).GetChild (t).position, transform.GetChild (1).GetChild (t + 1).position);
		}
	}
}
