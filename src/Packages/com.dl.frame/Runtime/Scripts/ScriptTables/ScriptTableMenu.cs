/*
 * Loads the "menu" table of recipes. After reading, it loads each recipe's icon sprite and dish
 * model from Resources. A MenuInfo row combines fixed CSV data with the player's progress, which
 * comes from a Cookbook attached through Get. The current level, 1 to 5, is derived from that
 * experience and the five thresholds. The level then selects the price, dropped experience,
 * success probability, material count, letter grade and star display. The chef icon and star
 * sprites are read from DataManager's panel configuration.
 */
using System;
using System.Collections.Generic;
using DORLABEX.Math;
using DORLABEX.Util;
using JalriDor.DataTemplates;
using JalriDor.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.ScriptTables
{
    [CreateAssetMenu(fileName = "MenuTable", menuName = "DL/Menu", order = 0)]
    public class MenuTable : DLScriptableObject<MenuInfo>
    {

        private void OnEnable()
        {
            if (!Inited)
            {
                Inited = true;
                this.fileName = "menu";
            }
        }

        public string iconPath = "Prefabs/CookbookIcons/{0}";
        public string dishPath = "Prefabs/CookbookModels/CookbookModel_{0}";
        public override void AfterRead()
        {
            base.AfterRead();
            for (int i = 0; i < infos.Length; i++)
            {
                // A missing resource leaves the sprite or prefab null. Nothing here reports that.
                infos[i].recipeIconSprite = Resources.Load<Sprite>(string.Format(iconPath, infos[i].recipeIcon));
                infos[i].recipeModelPrefab = Resources.Load<GameObject>(string.Format(dishPath, infos[i].recipeModel));
            }
        }

        /// <summary>
        /// 根据ID获取菜谱信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public MenuInfo GetInfoById(int id)
        {
            // This is a linear search over the rows, and it returns null when the id is absent.
            for (int i = 0; i < infos.Length; i++)
            {
                if (infos[i].id == id)
                {
                    return infos[i];
                }
            }
            return null;
        }
    }

    [System.Serializable]
    public class MenuInfo : System.ICloneable
    {
        public int id;
        public string recipeName;
        public string recipeIcon;
        public string recipeModel;
        public int recipeType;
        public int openLevel;
        public int difficulty; // 难度
        public int difficultyShow; // 用于餐厅界面展示的难度
        public HugeNum qualityPrice1;
        public HugeNum qualityPrice2;
        public HugeNum qualityPrice3;
        public HugeNum qualityPrice4;
        public HugeNum qualityPrice5;
        public HugeNum qualityDropExp1;
        public HugeNum qualityDropExp2;
        public HugeNum qualityDropExp3;
        public HugeNum qualityDropExp4;
        public HugeNum qualityDropExp5;
        public int qualityExpNeed1;
        public int qualityExpNeed2;
        public int qualityExpNeed3;
        public int qualityExpNeed4;
        public int qualityExpNeed5;
        //食材id数组
        public List<int> materialIdArray;
        //食材数量
        public List<int> materialQuantityArray; // 食材数量
        //干扰图标
        public List<int> interfereIdArray;
        //食物采集点
        public List<int> materialNum;
        public List<float> effectiveProbabilityArray;
        public List<int> beachIdArray; // 图标位置解锁条件
        public List<float> menuUpgradePayNum;
        /// <summary>
        /// The list is indexed by the current level. Level 1 reads element 0, and a list shorter
        /// than the level returns 0. With three entries, for example, level 4 gives 0.
        /// </summary>
        public float effectiveProbability
        {
            get
            {
                if (effectiveProbabilityArray.Count < lv)
                {
                    return 0;
                }
                return effectiveProbabilityArray[lv - 1];
            }
        }

        public Sprite recipeIconSprite;
        public GameObject recipeModelPrefab;

        /// <summary>
        /// This holds the player's progress for the recipe. While it is null, exp is 0, so lv is 1,
        /// and isNew reads true.
        /// </summary>
        private Cookbook _cookbook;

        /// <summary>
        /// Thresholds are checked from the highest down, so the highest one reached wins.
        /// qualityExpNeed1 is never checked, so level 1 is the floor. With needs 0, 100, 300, 600
        /// and 1000, an exp of 350 gives level 3. This ordering assumes the thresholds ascend.
        /// </summary>
        public int lv
        {
            get
            {
                if (exp >= qualityExpNeed5)
                {
                    return 5;
                }
                else if (exp >= qualityExpNeed4)
                {
                    return 4;
                }
                else if (exp >= qualityExpNeed3)
                {
                    return 3;
                }
                else if (exp >= qualityExpNeed2)
                {
                    return 2;
                }
                return 1;
            }
        }

        /// <summary>
        /// Multiplies the current level's price by that level's multiplier. With a level-2 price of
        /// 200 and menuUpgradePayNum[1] = 1.5, the cost is 300. menuUpgradePayNum needs at least
        /// four entries, and level 5 costs 0.
        /// </summary>
        public HugeNum StudyCost // 学习费用
        {
            get
            {
                if (lv >= 5)
                {
                    return 0;
                }
                return qualityPrice * menuUpgradePayNum[lv - 1];
            }
        }

        /// <summary>
        /// GetNextExpNeed(lv - 1) returns the threshold for the current level. Level 1 gives
        /// qualityExpNeed1, and level 3 gives qualityExpNeed3.
        /// </summary>
        public int CurrentLevelExpStart
        {
            get
            {
                return GetNextExpNeed(lv - 1);
            }
        }

        /// <summary>
        /// Experience at or above qualityExpNeed4 returns qualityExpNeed5, and this includes level
        /// 5 itself. There the target is the threshold already reached.
        /// </summary>
        public int NextStarLevelExpNeed
        {
            get
            {
                if (exp >= qualityExpNeed4)
                {
                    return qualityExpNeed5;
                }
                else if (exp >= qualityExpNeed3)
                {
                    return qualityExpNeed4;
                }
                else if (exp >= qualityExpNeed2)
                {
                    return qualityExpNeed3;
                }
                return qualityExpNeed2;
            }
        }

        /// <summary>
        /// At level 5 this is zero or negative. With qualityExpNeed5 = 1000 and an exp of 1200, the
        /// result is -200.
        /// </summary>
        public int UpgradeNeedExp
        {
            get
            {
                return NextStarLevelExpNeed - exp;
            }
        }

        /// <summary>
        /// Picks the next threshold from lv instead of exp. When the thresholds ascend, this
        /// matches NextStarLevelExpNeed.
        /// </summary>
        public int NextStarLevelExpNeedByLv
        {
            get
            {
                if (lv < 2)
                {
                    return qualityExpNeed2;
                }
                else if (lv < 3)
                {
                    return qualityExpNeed3;
                }
                else if (lv < 4)
                {
                    return qualityExpNeed4;
                }
                return qualityExpNeed5;
            }
        }

        public bool IsMaxLevel => lv >= 5;

        /// <summary>
        /// Uses the same thresholds as lv, mapping levels 1 to 5 onto the letters D, C, B, A and S.
        /// </summary>
        public string quality // 品质
        {
            get
            {
                if (exp >= qualityExpNeed5)
                {
                    return "S";
                }
                else if (exp >= qualityExpNeed4)
                {
                    return "A";
                }
                else if (exp >= qualityExpNeed3)
                {
                    return "B";
                }
                else if (exp >= qualityExpNeed2)
                {
                    return "C";
                }
                return "D";
            }
        }
        public string FoodPlace
        {
            get
            {
                return GetFoodPlace(cookbookType);
            }
        }

        /// <summary>
        /// 获取餐点
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetFoodPlace(CookbookType type)
        {
            if (type == CookbookType.Tatoo)
            {
                return "刺身";
            }
            else if (type == CookbookType.SteamBoil)
            {
                return "蒸煮";
            }
            else if (type == CookbookType.Frying)
            {
                return "煎炸";
            }
            return "未知";
        }
        /// <summary>
        /// 获取餐点
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GetFoodPlace(int index)
        {
            if (index == 1)
            {
                return "A";
            }
            else if (index == 2)
            {
                return "B";
            }
            else if (index == 3)
            {
                return "C";
            }
            return "X";
        }

        /// <summary>
        /// Maps Tatoo, SteamBoil and Frying to 3, 2 and 1, and any other value to -1.
        /// </summary>
        public static int InvertTypeIndex(CookbookType type)
        {
            switch (type)
            {
                case CookbookType.Tatoo: return 3;
                case CookbookType.SteamBoil: return 2;
                case CookbookType.Frying: return 1;
            }
            return -1;
        }

        public Sprite ChefIcon
        {
            get
            {
                // The icons are fetched through the DataManager singleton on every read, so the
                // singleton must already exist. An unknown type returns null.
                PanelConfig.UIMainMenuConf conf = MBSingleton<DataManager>.Instance.m_PanelConfig.m_UIMainMenuConf;
                switch (cookbookType)
                {
                    case CookbookType.Tatoo:
                        return conf.TatooIcon;
                    case CookbookType.SteamBoil:
                        return conf.SteamBoil;
                    case CookbookType.Frying:
                        return conf.Frying;
                }
                return null;
            }
        }

        /// <summary>
        /// Each progress value falls back to a default when no Cookbook is attached.
        /// </summary>
        public int exp => _cookbook == null ? 0 : _cookbook.exp;
        public CookbookStatus status => _cookbook == null ? CookbookStatus.None : _cookbook.status;
        public bool isNew => _cookbook == null ? true : _cookbook.isNew;
        public float highScore => _cookbook?.HighScore ?? 0;
        public bool isOrdered => _cookbook == null ? false : _cookbook.isOrdered;
        /// <summary>
        /// Picks the price column for the current level. Level 5, which is the only remaining case,
        /// reads qualityPrice5.
        /// </summary>
        public HugeNum qualityPrice
        {
            get
            {
                if (lv == 1)
                {
                    return qualityPrice1;
                }
                else if (lv == 2)
                {
                    return qualityPrice2;
                }
                else if (lv == 3)
                {
                    return qualityPrice3;
                }
                else if (lv == 4)
                {
                    return qualityPrice4;
                }
                return qualityPrice5;
            }
        }
        /// <summary>
        /// Returns the price of the level above the current one, or 0 at level 5.
        /// </summary>
        public HugeNum NextLevelPrice
        {
            get
            {
                if (lv == 1)
                {
                    return qualityPrice2;
                }
                else if (lv == 2)
                {
                    return qualityPrice3;
                }
                else if (lv == 3)
                {
                    return qualityPrice4;
                }
                else if (lv == 4)
                {
                    return qualityPrice5;
                }
                return 0;
            }
        }

        /// <summary>
        /// Picks the dropped-experience column that matches the current level.
        /// </summary>
        public HugeNum qualityDropExp
        {
            get
            {
                if (lv == 1)
                {
                    return qualityDropExp1;
                }
                else if (lv == 2)
                {
                    return qualityDropExp2;
                }
                else if (lv == 3)
                {
                    return qualityDropExp3;
                }
                else if (lv == 4)
                {
                    return qualityDropExp4;
                }
                return qualityDropExp5;
            }
        }


        /// <summary>
        /// 正在制作，需要多少类食物
        /// </summary>
        public int totalSeafoodCount
        {
            get
            {
                // Uses the same lv - 1 indexing as effectiveProbability, and returns 0 when
                // materialNum has fewer entries than the level.
                if (materialNum.Count < lv)
                {
                    return 0;
                }
                return materialNum[lv - 1];
            }
        }

        /// <summary>
        /// recipeType is one-based, so a recipeType of 1 gives CookbookType value 0.
        /// </summary>
        public CookbookType cookbookType => (CookbookType)(recipeType - 1);

        /// <summary>
        /// Levels 0 to 3 map to qualityExpNeed1 through qualityExpNeed4. Any other value, including
        /// negatives, maps to qualityExpNeed5. For example, GetNextExpNeed(2) returns
        /// qualityExpNeed3.
        /// </summary>
        public int GetNextExpNeed(int level)
        {
            if (level == 0)
            {
                return qualityExpNeed1;
            }
            else if (level == 1)
            {
                return qualityExpNeed2;
            }
            else if (level == 2)
            {
                return qualityExpNeed3;
            }
            else if (level == 3)
            {
                return qualityExpNeed4;
            }
            return qualityExpNeed5;
        }

        public void SetStarLevel(Transform starRoot, int level)
        {
            for (int i = 0; i < starRoot.childCount; i++)
            {
                // Child i gets the filled star, at index 1, while i is less than level, and the
                // empty star otherwise. With five children and level 3, three stars are filled and
                // two are empty. Every child needs an Image component.
                starRoot.GetChild(i).GetComponent<Image>().sprite =
                    MBSingleton<DataManager>.Instance.m_PanelConfig.Icon_Star[i < level ? 1 : 0];
            }
        }
        public void SetStarLevel(Transform starRoot)
        {
            SetStarLevel(starRoot, lv);
        }

        /// <summary>
        /// Copies only the experience thresholds and a clone of the source's Cookbook. All other
        /// fields keep their current values. The source must have a Cookbook attached, or the clone
        /// call throws.
        /// </summary>
        public void Copy(MenuInfo info)
        {
            this.qualityExpNeed1 = info.qualityExpNeed1;
            this.qualityExpNeed2 = info.qualityExpNeed2;
            this.qualityExpNeed3 = info.qualityExpNeed3;
            this.qualityExpNeed4 = info.qualityExpNeed4;
            this.qualityExpNeed5 = info.qualityExpNeed5;
            this._cookbook = info._cookbook.Clone() as Cookbook;
        }

        public MenuInfo Get(Cookbook cookbook)
        {
            // The Cookbook is attached to this row itself, and the same instance is returned.
            // Every holder of the row therefore sees the Cookbook attached most recently.
            this._cookbook = cookbook;
            return this;
        }

        public object Clone()
        {
            // The copy is memberwise, so the lists, the loaded assets and _cookbook stay shared
            // with the source.
            return base.MemberwiseClone();

        }
    }
}
