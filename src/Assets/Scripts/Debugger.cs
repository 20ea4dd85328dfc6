/*
 * Logs the GameObject's name to the console each time this component is enabled or disabled.
 */
using UnityEngine;


public class Debugger : MonoBehaviour
{
    private void OnEnable()
    {
       
        Debug.Log ("Enable " + gameObject.name);

    }

    void OnDisable()
    {
        Debug.Log ("Disable " + gameObject.name);

    }

}
