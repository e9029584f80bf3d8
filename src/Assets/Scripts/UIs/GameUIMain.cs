/*
 * A main UI component whose enable and disable callbacks do nothing and whose private list of Text
 * labels starts empty.
 */
using System.Collections.Generic;
using JalriDor.ScriptTables;
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.UIs
{
    public class GameUIMain : MonoBehaviour
    {
        private List<Text> seafoodNames = new List<Text>();

        private void OnEnable()
        {
        }

        private void OnDisable()
        {

        }
    }
}
