/*
 * Sets a RectTransform's width from its active children laid out by a GridLayoutGroup on the same
 * object, and does this each time the object is enabled.
 */
using UnityEngine;

public class Recalc_length_content : MonoBehaviour 
{
	void OnEnable () 
	{
		Recalculate_length_RectTransform(GetComponent<RectTransform>());
	}
	
	public void Recalculate_length_RectTransform(RectTransform rectTransform)
	{
		float _length = 0;

		UnityEngine.UI.GridLayoutGroup grl_layout_group = rectTransform.GetComponent<UnityEngine.UI.GridLayoutGroup>();

		for(int i = 0; i < rectTransform.transform.childCount; i++)
		{
			if(rectTransform.transform.GetChild(i).gameObject.activeSelf)
			{
				// Each active child adds one cell width plus one spacing. Three children with a
				// cell of 100 and spacing of 10 give 330 before padding.
				_length += grl_layout_group.cellSize.x + grl_layout_group.spacing.x;
			}
		}

		// Only the left padding is added.
		_length += grl_layout_group.padding.left;

		rectTransform.sizeDelta = new Vector2(_length, rectTransform.sizeDelta.y);
		// Resetting the anchored position puts the content back at its start.
		rectTransform.anchoredPosition = Vector2.zero;
	}
}
