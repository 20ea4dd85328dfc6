/*
 * Reads a PlayerPrefs string and splits it at every '/', keeping empty fields, so two adjacent
 * slashes yield an empty entry.
 */
using UnityEngine;
using System;
using System.Text;


public class Memory
{

	public Memory(){}

    public static string[] Load(string pPrefs_key)
    {
        string[] separator = new string[] {"/"};

    return    PlayerPrefs.GetString(pPrefs_key).Split(separator, StringSplitOptions.None);
    }
}
