using UnityEngine;
using System;
using System.Text;


public class Memory
{

	public Memory(){}

    public static string[] Load(string pPrefs_key)
    {
        string[] mystring = new string[] {Convert.ToChar('/').ToString()};

    return    PlayerPrefs.GetString(pPrefs_key).Split(mystring, StringSplitOptions.None);
    }
}
