/*
 * Plain class outside BuffBase, with one float field and an empty constructor.
 */
using JalriDor.ScriptTables;
using UnityEngine;
using UnityEngine.UI;

public class Buff_MusicOn
{
    private float _originFactor;

    public Buff_MusicOn()
    {

    }
}
