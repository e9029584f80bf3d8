/*
 * Loads the "guideDesc" table of guide texts by id and finds a text by a linear search over the
 * rows.
 */
using System;
using UnityEngine;

namespace JalriDor.ScriptTables
{
    [CreateAssetMenu(fileName = "GuideDescTable", menuName = "DL/GuideDesc", order = 0)]
    public class GuideDescTable : DLScriptableObject<GuideDescInfo>
    {
        private void OnEnable()
        {
            if (!Inited)
            {
                Inited = true;
                this.fileName = "guideDesc";
            }
        }

        public GuideDescInfo GetInfoById(int id)
        {
            for (int i = 0; i < infos.Length; i++)
            {
                if (infos[i].id == id)
                {
                    return infos[i];
                }
            }
            // Returns null when no row has the id, so callers must check before they read decs.
            return null;
        }
    }

    [Serializable]
    public class GuideDescInfo
    {
        public int id;
        public string decs;
    }
}
