/*
 * Provides the generic base for every CSV-backed table asset. Read runs the BeforeRead hook, then
 * loads Resources "Tables/{fileName}" through CSVReader into infos, then runs the AfterRead hook.
 * Subclasses override AfterRead to derive fields or load assets. The getters report missing data
 * through the Unity log and return a fallback instead of throwing.
 */
using System;
using DORLABEX.Math;
using DORLABEX.Util;
using UnityEngine;

namespace JalriDor.ScriptTables
{
    public interface ITableRW
    {
        void Read();
        void Write();
    }

    public class DLScriptableObject<T> : ScriptableObject, ITableRW
    {
        public string fileName = "forest";
        public bool Inited = false;
        public T[] infos;
        public int GetInfoLen()
        {
            if (infos != null)
            {
                return infos.Length;
            }
            Debug.LogError($"{fileName} 实例不存在");
            // Returns -1 only when infos has never been filled. An empty table returns 0.
            return -1;
        }

        public T GetInfoByIndex(int index)
        {
            if (infos != null && infos.Length > index)
            {
                return infos[index];
            }
            Debug.LogError($"{fileName} 没有找到数据 index {index}");
            return default(T);
        }

        public T GetInfoByLv(int lv)
        {
            // Levels are one-based. Level 1 returns infos[0], and a level equal to the length
            // returns the last row.
            if (infos != null && infos.Length >= lv && lv > 0)
            {
                return infos[lv - 1];
            }
            Debug.LogWarning($"{fileName} 没有找到数据 restaurantLv {lv}");
            return default(T);
        }

        public void Read()
        {
            BeforeRead();
            this.infos = ReadCSV();
            // AfterRead runs only when ReadCSV succeeds.
            AfterRead();
        }

        public virtual void BeforeRead()
        {

        }

        public virtual void AfterRead()
        {

        }

        public void Write()
        {
            AfterWrite();
        }

        public virtual void AfterWrite()
        {

        }

        public T[] ReadCSV()
        {
            try
            {
                TextAsset textAsset = Resources.Load<TextAsset>($"Tables/{fileName}");
                //添加一个自定义的类型HugeNum的解析方法规则
                CSVReader.AddParser<HugeNum>(s => { return new HugeNum(s);});
                return CSVReader.LoadToArray<T>(textAsset.text).ToArray();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // The exception is rethrown after logging, so Read stops before it assigns infos
                // and calls AfterRead. The earlier data stays in place.
                throw;
            }
        }
    }
}
