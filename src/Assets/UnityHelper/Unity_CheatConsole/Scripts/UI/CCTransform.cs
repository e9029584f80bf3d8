/*
 * Extension methods for building CCUINode arrays and Transforms in fluent chains. Most return
 * their source so the next call can follow, and Out captures an array mid-chain. Missing children
 * or components are passed over rather than raised.
 */
using DORLABEX.Cheating.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DORLABEX.Cheating
{
    public static class CCTransform
    {
        public static CCUINode[] Out(this CCUINode[] source, out CCUINode[] output)
        {
            output = source;
            return source;
        }

        /// <summary>
        /// Visits indices start, start+step, and so on, below Length. For example, start 1 and step
        /// 2 over 5 nodes visits 1 and 3. step must be positive for the loop to end.
        /// </summary>
        public static CCUINode[] Broadcast(this CCUINode[] source, Action<CCUINode, int> visiter, int start = 0, int step = 1)
        {
            int count = source.Length;
            for (int i = start; i < count; i += step)
            {
                visiter(source[i], i);
            }
            return source;
        }

        public static CCUINode[] Reparent(this CCUINode[] source, CCUINode parent)
        {
            for (int i = source.Length - 1; i >= 0; --i)
            {
                source[i].Reparent(parent, false);
            }
            return source;
        }

        public static Transform[] FindAll(this Transform source, string[] childPaths)
        {
            List<Transform> trans = new List<Transform>();
            foreach (var childPath in childPaths)
            {
                // A path that is not found adds null, so the result stays index-aligned with
                // childPaths.
                Transform t = source.Find(childPath);
                trans.Add(t);
            }
            return trans.ToArray();
        }

        public static Transform[] AddComponents<T>(this Transform[] source) where T: UnityEngine.Component
        {
            for (var i = 0; i < source.Length; ++i)
            {
                // Null entries, such as unmatched FindAll paths, are skipped.
                if(null != source[i])
                    source[i].gameObject.AddComponent<T>();
            }
            return source;
        }

        public static Transform[] AddComponents<T>(this Transform[] source, out T[] components) where T: UnityEngine.Component
        {
            components = new T[source.Length];
            for (var i = 0; i < source.Length; ++i)
            {
                // Skipped slots stay null in components, which keeps it aligned with source.
                if (null != source[i])
                    components[i] = source[i].gameObject.AddComponent<T>();
            }
            return source;
        }

        public static CCUINode[] Populate(this CCUINode[] source, int num)
        {
            int origin = source.Length;
            // The output holds origin*num nodes: the originals, then num-1 rounds of Dump copies.
            // For example, [a,b] with num 3 gives [a,b,a',b',a'',b'']. num 1 returns a new array
            // of the originals, and num 0 returns an empty one.
            CCUINode[] output = new CCUINode[origin * num];
            Array.Copy(source, output, origin);

            for (var copy = 1; copy < num; ++copy)
            {
                for (var i = 0; i < origin; ++i)
                {
                    output[copy * origin + i] = source[i].Dump();
                }
            }
            return output;
        }

        public static void SetTextSkin(this Text text, CCUIBuilder.CCTextPresets preset)
        {
            // A null preset changes nothing. fontSize applies only above 0, lineSpacing only from
            // 0 up, and font only when set, while color and style are always applied.
            if(preset != null)
            {
                if (preset.fontSize > 0)
                    text.fontSize = preset.fontSize;
                if (preset.lineSpacing >= 0)
                    text.lineSpacing = preset.lineSpacing;
                text.color = preset.color;
                if (null != preset.font)
                    text.font = preset.font;
                text.fontStyle = preset.style;
            }
        }

        public static Transform ChildButtonOnClick(this Transform source, string path, UnityAction cb)
        {
            Transform t;
            // A null or empty path targets source itself. A missing child or Button is skipped
            // silently, and source is returned, not the child.
            if (string.IsNullOrEmpty(path))
            {
                t = source;
            }
            else
            {
                t = source.Find(path);
            }
            if(null != t)
            {
                var btn = t.GetComponent<Button>();
                if (null != btn)
                {
                    btn.onClick.AddListener(cb);
                }
            }
            return source;
        }
    }
}
