/*
 * Loads the "rawMaterial" table of seafood definitions. After reading, it loads each row's model
 * prefab and icon sprite from Resources, and it finds a row by id. Each row holds spawn, movement,
 * escape and behaviour-weight parameters. It also exposes its category and spawn point as enums
 * cast from the stored numbers, and gives a display name for the category.
 */
using System;
using UnityEngine;

namespace JalriDor.ScriptTables
{
    //海鲜有五类，由于不止一个菜使用，只有顶级菜多用
    [CreateAssetMenu(fileName = "RawMaterialTable", menuName = "DL/RawMaterial", order = 0)]
    public class RawMaterialTable : DLScriptableObject<RawMaterialInfo>
    {
        /// <summary>
        /// The Inited guard makes this assign fileName only on the first enable of each asset.
        /// </summary>
        private void OnEnable()
        {
            if (!Inited)
            {
                Inited = true;
                this.fileName = "rawMaterial";
            }
        }
        public string modelPath = "Prefabs/SeafoodModels/{0}";
        public string iconPath = "Prefabs/SeaFoodIcons/{0}";

        public override void AfterRead()
        {
            base.AfterRead();

            for (int i = 0; i < infos.Length; i++)
            {
                // Resources.Load returns null for a missing path, so modelPrefab or modelIcon can
                // be null afterward.
                infos[i].modelPrefab = Resources.Load<GameObject>(string.Format(modelPath, infos[i].model));
                infos[i].modelIcon = Resources.Load<Sprite>(string.Format(iconPath, infos[i].icon));
            }
        }

        /// <summary>
        /// 根据ID获取海鲜信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public RawMaterialInfo GetInfoById(int id)
        {
            // This is a linear search, and it returns the first row whose id matches.
            for (int i = 0; i < infos.Length; i++)
            {
                if (infos[i].id == id)
                {
                    return infos[i];
                }
            }
            // Returns null when the id is absent, so callers must check before using the row.
            return null;
        }
    }

    [Serializable]
    public class RawMaterialInfo
    {
        public int id;
        public string nickname;
        public string model;
        public string icon;
        public float size;
        public int level;
        /// <summary>
        /// 海鲜出生点，海鲜繁殖随机到不同类型的建筑物
        /// 一般规则只有 0 1（海滩）类型，如果以后有其他类型出现约定俗成为 2，3以上都属于 2
        /// 如果有类型为3的海鲜，适当做出规则调整
        /// </summary>
        public int spawnPosition;
        public int targetType;
        public float warningDistance;
        public float moveSpeed;
        public float escapeSpeed;
        public float escapeRate;
        public int escapeTimes;
        public float idleDuration;
        public float moveDuration;
        public float escapeDuration;
        public int idleWeight;
        public int moveWeight;
        public int warningWeight;
        public float diveRate;
        public float findStoneRate;
        public float findPlantRate;
        public int adsorptionWeight;
        public int pictureID;
        public GameObject modelPrefab;
        public Sprite modelIcon;

        /// <summary>
        /// targetType is cast unchanged. It is the same number that HandBookTable compares against
        /// a SeafoodType.
        /// </summary>
        public SeafoodType seafoodType => (SeafoodType)targetType;

        public string SeaFoodPlace => GetSeaFoodPlace(seafoodType);
        /// <summary>
        /// 获取鱼的种类
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetSeaFoodPlace(SeafoodType type)
        {
            // Returns the display name for each of the five categories, and the marked text for
            // any other value.
            switch (type)
            {
                case SeafoodType.Fish:
                    return "鱼类";
                case SeafoodType.Carapace:
                    return "甲壳类";
                case SeafoodType.shellFish:
                    return "贝类";
                case SeafoodType.Molluscs:
                    return "软体类";
                case SeafoodType.Plant:
                    return "水草类";
                default:
                    return ">>>未知类型<<<";
            }
        }

        /// <summary>
        /// spawnPosition is cast unchanged, so a stored 3 becomes enum value 3.
        /// </summary>
        public SeafoodPosition spawmPointType => (SeafoodPosition)spawnPosition;
    }
}
