/*
 * ScriptableObject asset that holds a list of other ScriptableObject assets.
 */
using System.Collections.Generic;
using UnityEngine;

public class SOConfig : ScriptableObject
{
    public List<ScriptableObject> SOList = new List<ScriptableObject>();

    public void RefreshAllSO()
    {
        foreach (var so in SOList)
        {
        }
    }
}
