/*
 * Restores the saved stage of each element of one building at start, and writes a stage back
 * whenever an element reports a change. The key is "build_element" followed by the element index
 * and number_building, so element 1 of building 2 is stored under "build_element12".
 */
using UnityEngine;

public class Build_Home : MonoBehaviour {

    public int number_building;	// номер здания (0,1,2)
    public Build_Element[] scr_Build_Element;// массив зженментов для постройки

    [Header("---------- For TESTS -----------")]
    public bool isTEst;// активация теста
    public int test_id_el;// номер рабочего элемента
    public int test_state;// состояние рабочего элемента

    [HideInInspector]
    public int[] state_element;// состояния элементов

    /// <summary>
    /// A missing key reads as 0, so a new element starts in stage 0. state_element is allocated
    /// before the first Action because Action calls Save_BuildElement right back.
    /// </summary>
    private void Start() {
        if (isTEst) {
            PlayerPrefs.SetInt("build_element" + test_id_el + number_building, test_state);
        }
        state_element = new int[scr_Build_Element.Length];
        for (int i = 0; i < scr_Build_Element.Length; i++) {
            state_element[i] = PlayerPrefs.GetInt("build_element" + i + number_building);
            scr_Build_Element[i].Action(state_element[i]);
        }
    }

    /// <summary>
    /// Moves every element that is in stage 3 on to stage 4.
    /// </summary>
    public void Complete_element() {
        for (int i = 0; i < scr_Build_Element.Length; i++) {
            if (state_element[i] == 3) {
                state_element[i] = 4;
                scr_Build_Element[i].Action(state_element[i]);
            }
        }
    }

    /// <summary>
    /// Matches by reference. An element that is not in the array is not saved.
    /// </summary>
    public void Save_BuildElement(Build_Element _be) {
        for (int i = 0; i < scr_Build_Element.Length; i++) {
            if (scr_Build_Element[i] == _be) {
                PlayerPrefs.SetInt("build_element" + i + number_building, _be.state);
                state_element[i] = _be.state;
                break;
            }
        }
        
    }



	/// <summary>
	/// These toggle visibility only and leave the saved stages untouched.
	/// </summary>
	[ContextMenu("Disable_elements")]
    public void Disable_elements() {
        for (int i = 0; i < scr_Build_Element.Length; i++) {
            scr_Build_Element[i].Disable_enable_element(false);
        }

    }
	[ContextMenu("Enable_elements")]
    public void Enable_elements() {
        for (int i = 0; i < scr_Build_Element.Length; i++) {
            scr_Build_Element[i].Disable_enable_element(true);
        }

    }
}
