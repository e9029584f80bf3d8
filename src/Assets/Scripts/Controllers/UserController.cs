/*
 * Keeps the player's progress in the saved user info and does all the reads and changes of it
 * shown here: chips, restaurant level and experience, cookbooks, chef and fisherman levels per
 * cookbook type, dining tables, unlocked types, handbook entries, ad counters and lock flags.
 * Every property reads through to GameController's save data and the DataManager tables on each
 * access, so nothing is cached in this class. Cookbook queries join each saved Cookbook entry,
 * keyed by menu id, with its menu table row to build MenuInfo values. A cookbook moves from
 * AlreadyOwned to AlreadyLearned (AddCookbookExp) to AlreadyOnSale (SetCookbookOnsale), and
 * SetCookbookOnsale demotes the type's current on-sale cookbook before promoting the new one.
 * Level-ups in AddExp call CheckHaveNewCookbook to grant newly opened cookbooks, and chip,
 * experience, upgrade and unlock changes are announced through the LazySignal fields.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Random = UnityEngine.Random;
using JalriDor.DataTemplates;
using JalriDor.ScriptTables;
using JalriDor.Games;
using JalriDor.Managers;
using DORLABEX.EventDispacher;
using DORLABEX.Math;
using DORLABEX.Util;

namespace JalriDor.Controllers
{
    public class UserController : MBSingleton<UserController>
    {
        /// <summary>
        /// Emitted with the whole user info after every chip change and at the end of every
        /// experience change, including a level-up.
        /// </summary>
        public LazySignal<TemplateUserInfo> onUserInfoUpdate;
        /// <summary>
        /// 厨师升级
        /// </summary>
        public LazySignal<CookbookType> onChefUpgrade;
        /// <summary>
        /// 渔夫升级
        /// </summary>
        public LazySignal<CookbookType> onSeaCatcherUpgrade;
        /// <summary>
        /// 游戏刷新新的菜单信息,传入当前菜单
        /// </summary>
        public LazySignal<List<MenuInfo>> onGameRefreshNewMenuInfoOrderList;
        /// <summary>
        /// 解锁新的菜品类型
        /// </summary>
        public LazySignal<CookbookType> onUnlockCookbookType;
        /// <summary>
        /// All state lives in the save data, so any change made through this property lands in what
        /// GameController holds.
        /// </summary>
        public TemplateUserInfo info => GameController.Instance.saveData.userInfo;

        /// <summary>
        /// Looked up on each access by the current restaurantLv, so it follows a level-up right
        /// away.
        /// </summary>
        public PlayerLevelInfo levelInfo => DataManager.Instance.m_TableMgr.m_PlayerLevelTable.GetInfoByLv(info.restaurantLv);

        /// <summary>
        /// Global tuning values come from the first row of the general settings table, which this
        /// code expects to be present.
        /// </summary>
        public GeneralSetInfo generalSetInfo => DataManager.Instance.m_TableMgr.m_GeneralSetTable.infos[0];

        /// <summary>
        /// Experience needed to finish the current level, e.g. 100 when the level row says 100.
        /// </summary>
        public HugeNum maxExp
        {
            get
            {
                return levelInfo.experience;
            }
        }

        /// <summary>
        /// Ratio of current to needed experience as a float, e.g. exp 30 of 120 gives 0.25.
        /// </summary>
        public float expPercent
        {
            get
            {
                (info.exp / maxExp).TryGetFloat(out var value);
                return value;
            }
        }

        /// <summary>
        /// Both lists are rebuilt from the cookbook dictionary on every access, so callers should
        /// keep the result rather than read it repeatedly in a loop.
        /// </summary>
        public List<MenuInfo> onsaleMenuInfos => GetCookbooksByStatus(CookbookStatus.AlreadyOnSale);
        public List<MenuInfo> newMenuInfos => GetCookbooksByStatus(CookbookStatus.AlreadyOwned);

        /// <summary>
        /// Lazily seeds the saved table list on the first read: when it is empty, one entry per
        /// dining table row is added, true where the row's isOpen is 1, so the list index matches
        /// the table row order.
        /// </summary>
        public List<bool> DiningTableState
        {
            get
            {
                if (info.diningTables.Count <= 0)
                {
                    for (int i = 0; i < DataManager.Instance.m_TableMgr.m_DiningTable.infos.Length; i++)
                    {
                        if (DataManager.Instance.m_TableMgr.m_DiningTable.infos[i].isOpen == 1)
                        {
                            info.diningTables.Add(true);
                        }
                        else
                        {
                            info.diningTables.Add(false);
                        }
                    }
                }
                return info.diningTables;
            }
        }

        /// <summary>
        /// Runs the cookbook check once on startup so cookbooks opened by the loaded restaurant
        /// level are present in the save before any query.
        /// </summary>
        protected override void SingletonAwake()
        {
            base.SingletonAwake();
            CheckHaveNewCookbook();
        }

        /// <summary>
        /// 判断当前是否足够能消费金币,是否消费
        /// </summary>
        /// <param name="cost"></param>
        /// <param name="autoConsume">自动消费</param>
        /// <returns></returns>
        public bool CanConsumeChips(HugeNum cost, bool autoConsume = false)
        {
            // With autoConsume true, chips are spent only when the check passes; with false this
            // is a pure affordability test.
            var result = info.chip >= cost;
            if (result && autoConsume)
            {
                ConsumeChip(cost);
            }
            return result;
        }

        /// <summary>
        /// Chips are floored at zero, so spending more than the balance leaves 0 rather than a
        /// negative amount.
        /// </summary>
        public void ConsumeChip(HugeNum cost)
        {
            info.chip -= cost;
            if (info.chip < 0)
            {
                info.chip = 0;
            }
            onUserInfoUpdate.Emit(info);
        }

        /// <summary>
        /// No upper bound is applied; HugeNum carries the growth.
        /// </summary>
        public void AddChip(HugeNum addChip)
        {
            info.chip += addChip;
            onUserInfoUpdate.Emit(info);
        }

        //完全替换
        public void SetChip(HugeNum chip)
        {
            // Replaces the balance outright and still notifies listeners.
            info.chip = chip;
            onUserInfoUpdate.Emit(info);
        }

        /// <summary>
        /// Adds experience and carries any overflow across levels by recursion. Example: at a level
        /// needing 100 with exp 80, adding 50 gives 130; the next level exists, so 30 is left over,
        /// the level rises, new cookbooks are granted and AddExp(30) is tested against the new
        /// level's maxExp. Only the final call emits onUserInfoUpdate.
        /// </summary>
        public void AddExp(HugeNum addExp)
        {
            HugeNum result = info.exp + addExp;
            if (result >= maxExp)
            {
                //如果已经满级,玩家经验设置为最大经验.
                if (DataManager.Instance.m_TableMgr.m_PlayerLevelTable.GetInfoByLv(info.restaurantLv + 1) == null)
                {
                    // At the top level the next row is missing, so experience stays pinned at
                    // maxExp and any surplus is dropped.
                    result = maxExp;
                    info.exp = result;
                    onUserInfoUpdate.Emit(info);
                    return;
                }

                // maxExp is still the old level's value here because restaurantLv has not been
                // raised yet, so this order keeps the overflow correct.
                result -= maxExp;
                info.exp = 0;
                info.restaurantLv++;
                MelravanGameAnalytics.melravan_game_levelup(info.restaurantLv, info.restaurantLv - 1, -1, "海鲜馆升级");
                CheckHaveNewCookbook();
                // The recursive call re-reads maxExp for the new level, so one large gain can
                // raise several levels.
                AddExp(result);
            }
            else
            {
                info.exp = result;
                onUserInfoUpdate.Emit(info);
            }
        }

        public void ResetOfflineDateTime()
        {
            //重置离线时间
            ExtentionFun.CLog("重置离线时间");
            // The logout time is stored as a string in the current culture's format, so whatever
            // parses it must use the same culture; the accumulated offline time restarts at zero.
            info.logoutTime = TimeUtil.UtcNow().ToString(CultureInfo.CurrentCulture);
            info.offlineTotalTime = 0;
        }


        public void SetDiningTableState(int ID, bool state = true)
        {
            // Table IDs start at 1, so ID 1 maps to index 0; DiningTableState must have seeded the
            // list first. No signal is emitted.
            info.diningTables[ID - 1] = state;
        }

        /// <summary>
        /// Grants every menu whose openLevel is at most the restaurant level and that is not yet in
        /// the save, as AlreadyOwned and flagged new; existing entries are left untouched, so
        /// running it again adds nothing twice.
        /// </summary>
        void CheckHaveNewCookbook()
        {
            var menuTable = DataManager.Instance.m_TableMgr.m_MenuTable;
            for (int i = 0; i < menuTable.infos.Length; i++)//获取菜单数量
            {
                var tableInfo = menuTable.infos[i];
                if (tableInfo.openLevel <= info.restaurantLv)//如果当前海鲜馆等级足够并且以前没有获得这个菜谱
                {
                    // The ContainsKey check keeps progress on cookbooks the player already has,
                    // such as their exp or status.
                    if (!info.cookbooks.ContainsKey(tableInfo.id))
                    {
                        info.cookbooks.Add(tableInfo.id, new Cookbook
                        {
                            exp = 0,
                            status = CookbookStatus.AlreadyOwned,
                            isNew = true,
                            isOrdered = false,
                        });
                    }
                }
            }
            // Emits all AlreadyOwned cookbooks, not only the ones added in this call.
            onGameRefreshNewMenuInfoOrderList.Emit(GetCookbooksByStatus(CookbookStatus.AlreadyOwned));
        }



        /// <summary>
        /// 通过菜谱状态获取
        /// </summary>
        /// <param name="status"></param>
        public List<MenuInfo> GetCookbooksByStatus(CookbookStatus status)
        {
            var list = new List<MenuInfo>();
            var tableInfo = DataManager.Instance.m_TableMgr.m_MenuTable;
            foreach (var item in info.cookbooks)
            {
                if (item.Value.status == status)
                {
                    // Each entry joins the table row for the saved id with the saved Cookbook
                    // through Get; the list follows the dictionary's enumeration order.
                    list.Add(tableInfo.GetInfoById(item.Key).Get(item.Value));
                }
            }
            return list;
        }

        /// <summary>
        /// Returns every saved cookbook of the type, whatever its status.
        /// </summary>
        public List<MenuInfo> GetCookbooksByType(CookbookType cookbookType)
        {
            List<MenuInfo> list = new List<MenuInfo>();
            var tableInfo = DataManager.Instance.m_TableMgr.m_MenuTable;
            foreach (var item in info.cookbooks)
            {
                MenuInfo menuInfo = tableInfo.GetInfoById(item.Key).Get(item.Value);
                if (menuInfo.cookbookType == cookbookType)
                {
                    list.Add(menuInfo);
                }
            }
            return list;
        }

        /// <summary>
        /// Same join as GetCookbooksByType, further limited to one status.
        /// </summary>
        public List<MenuInfo> GetCookbooksByStatusAndType(CookbookType cookbookType, CookbookStatus status)
        {
            var list = new List<MenuInfo>();
            var tableInfo = DataManager.Instance.m_TableMgr.m_MenuTable;
            foreach (var item in info.cookbooks)
            {
                MenuInfo menuInfo = tableInfo.GetInfoById(item.Key).Get(item.Value);
                if (menuInfo.cookbookType == cookbookType && item.Value.status == status)
                {
                    list.Add(menuInfo);
                }
            }
            return list;
        }

        public List<MenuInfo> GetCanSaleCoobooksByType(CookbookType cookbookType)
        {
            List<MenuInfo> list = new List<MenuInfo>();
            var tableInfo = DataManager.Instance.m_TableMgr.m_MenuTable;
            foreach (var item in info.cookbooks)
            {
                MenuInfo menuInfo = tableInfo.GetInfoById(item.Key).Get(item.Value);
                if (menuInfo.cookbookType == cookbookType)
                {
                    // Learned and on-sale cookbooks both count as sellable; owned but unlearned
                    // ones do not.
                    if (menuInfo.status == CookbookStatus.AlreadyLearned || menuInfo.status == CookbookStatus.AlreadyOnSale)
                    {
                        list.Add(menuInfo);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 当前菜品类型是否拥有新研究的菜谱
        /// </summary>
        /// <param name="cookbookType"></param>
        /// <returns></returns>
        public bool GetOnSaleCookbookTypeHaveNew(CookbookType cookbookType)
        {
            // Only AlreadyLearned cookbooks are checked, so the current on-sale one never counts
            // as new here.
            List<MenuInfo> menuInfos = GetCookbooksByStatusAndType(cookbookType, CookbookStatus.AlreadyLearned);
            for (int i = 0; i < menuInfos.Count; i++)
            {
                if (menuInfos[i].isNew)
                {
                    return true;
                }
            }
            return false;
        }

        public MenuInfo GetCookbookById(int id)
        {
            var tableInfo = DataManager.Instance.m_TableMgr.m_MenuTable;
            // For an id not in the save, value stays default(Cookbook) and is still passed to Get,
            // so a MenuInfo is built for cookbooks the player does not have.
            info.cookbooks.TryGetValue(id, out Cookbook value);
            return tableInfo.GetInfoById(id).Get(value);
        }

        public List<MenuInfo> GetCanUpgradeOnsaleCookbooks()
        {
            var list = new List<MenuInfo>();
            var tableInfo = DataManager.Instance.m_TableMgr.m_MenuTable;
            foreach (var item in info.cookbooks)
            {
                MenuInfo menuInfo = tableInfo.GetInfoById(item.Key).Get(item.Value);
                // CanConsumeChips is called without autoConsume, so building this list spends no
                // chips; a cookbook is listed only when on sale, below max level and affordable.
                if (menuInfo.status == CookbookStatus.AlreadyOnSale && !menuInfo.IsMaxLevel && CanConsumeChips(menuInfo.StudyCost))
                {
                    list.Add(menuInfo);
                }
            }
            return list;
        }

        /// <summary>
        /// 修改菜单排队信息
        /// </summary>
        public void SetCookbookOrdered(int id, bool isOrdered)
        {
            // Unknown ids are ignored; the updated entry is written back into the dictionary.
            if (info.cookbooks.TryGetValue(id, out Cookbook value))
            {
                value.isOrdered = isOrdered;
                info.cookbooks[id] = value;
            }
        }
        /// <summary>
        /// 修改菜谱状态
        /// </summary>
        void SetCookbookStatus(int id, CookbookStatus status)
        {
            // Unknown ids are ignored; no signal is emitted for status changes.
            if (info.cookbooks.TryGetValue(id, out Cookbook value))
            {
                value.status = status;
                info.cookbooks[id] = value;
            }
        }
        /// <summary>
        /// 移除当前菜品类型所有菜谱的new
        /// </summary>
        /// <param name="type"></param>
        public void RefreshAllReadyMenuNewState(CookbookType type)
        {
            // Walks the learned and on-sale cookbooks of the type and clears isNew on each
            // matching saved entry.
            var menus = GetCanSaleCoobooksByType(type);
            for (int i = 0; i < menus.Count; i++)
            {
                if (info.cookbooks.TryGetValue(menus[i].id, out Cookbook value))
                {
                    if (value.isNew)
                    {
                        value.isNew = false;
                    }
                }
            }
        }
        /// <summary>
        /// 修改在售菜谱
        /// </summary>
        /// <param name="onsale">修改菜谱</param>
        /// <returns>如果成功修改菜谱返回true,如果玩家当前进行修改在售菜谱\n证明玩家是在学习没学过的菜谱</returns>
        public bool SetCookbookOnsale(MenuInfo onsale)
        {
            // True only when another cookbook of the same type was already on sale, i.e. this is a
            // replacement rather than a first sale.
            var isChangOnSale = false;
            var current = GetOnsaleMenuInfo(onsale.cookbookType);//当前的在售菜谱
            if (current != null)
            {
                isChangOnSale = true;
                // The replacement event reports the current chef and fisherman levels and their
                // ready times for the outgoing cookbook's difficulty, together with that
                // cookbook's level.
                MelravanGameAnalytics.melravan_game_replace(onsale.recipeType, //当前菜谱类型
                    onsale.id, //替换的菜谱id
                    current.id, //被替换的菜谱id
                    info.restaurantLv,//当前餐厅等级
                    GetChefLv(onsale.cookbookType),//当前大厨等级
                    GetSeaCatcherLv(onsale.cookbookType),//当前渔夫等级
                    (int)GetChefCookTime(GetChefInfo(onsale.cookbookType).cookAbility,//当前大厨准备时间
                    current.difficulty),
                    (int)GetSeaCatcherReadyTime(GetSeaCatcherInfo(onsale.cookbookType).fishingAbility,//当前渔夫准备时间
                    current.difficulty),
                    current.lv);//当前菜谱等级
            }
            var tableInfo = DataManager.Instance.m_TableMgr.m_MenuTable;
            foreach (var item in info.cookbooks)
            {
                MenuInfo menuInfo = tableInfo.GetInfoById(item.Key).Get(item.Value);
                // Demotes the type's current on-sale cookbook to learned; break ends the loop
                // right after the dictionary is written, so enumeration does not continue over the
                // changed collection and only one entry is demoted.
                if (menuInfo.cookbookType == onsale.cookbookType && menuInfo.status == CookbookStatus.AlreadyOnSale)
                {
                    SetCookbookStatus(menuInfo.id, CookbookStatus.AlreadyLearned);
                    break;
                }
            }

            // Promotion comes after the demotion, so when onsale is already the on-sale cookbook
            // it ends up on sale again rather than demoted.
            SetCookbookStatus(onsale.id, CookbookStatus.AlreadyOnSale);
            GlobalEvent.SetOnSaleMenu.Emit(onsale);
            return isChangOnSale;
        }

        /// <summary>
        /// 当前菜品类型是否具有在售
        /// </summary>
        /// <param name="cookbookType"></param>
        /// <returns></returns>
        public bool IsHaveOnsale(CookbookType cookbookType)
        {
            // Stops at the first on-sale cookbook of the given type.
            bool isHave = false;
            var tableInfo = DataManager.Instance.m_TableMgr.m_MenuTable;
            foreach (var item in info.cookbooks)
            {
                MenuInfo menuInfo = tableInfo.GetInfoById(item.Key).Get(item.Value);
                if (menuInfo.cookbookType == cookbookType && menuInfo.status == CookbookStatus.AlreadyOnSale)
                {
                    isHave = true;
                    break;
                }
            }
            return isHave;
        }

        /// <summary>
        /// 玩家是否拥有任何牌子的在售卖出
        /// </summary>
        /// <returns></returns>
        public bool IsHaveOnsale()
        {
            // True when any type has an on-sale cookbook.
            return GetCookbooksByStatus(CookbookStatus.AlreadyOnSale).Count > 0;
        }

        public void AddCookbookExp(MenuInfo addMenuInfo, int addExp)
        {
            if (info.cookbooks.TryGetValue(addMenuInfo.id, out Cookbook value))
            {
                value.exp += addExp;
                //判断是否是已经拥有的菜谱，如果是，变换成已经学习的菜谱
                if (value.status == CookbookStatus.AlreadyOwned || value.status == CookbookStatus.None)
                {
                    // Cookbooks still Owned or None become Learned as soon as they gain
                    // experience.
                    SetCookbookStatus(addMenuInfo.id, CookbookStatus.AlreadyLearned);
                }
                info.cookbooks[addMenuInfo.id] = value;
            }
        }

        /// <summary>
        /// 获取当前菜谱
        /// </summary>
        /// <param name="cookbookType"></param>
        /// <returns></returns>
        public MenuInfo GetOnsaleMenuInfo(CookbookType cookbookType)
        {
            // Returns the first on-sale cookbook of the type, or null when none is on sale.
            return onsaleMenuInfos.Find(m => m.cookbookType == cookbookType);
        }

        /// <summary>
        /// 检验是否是在售菜单
        /// </summary>
        /// <param name="menuInfo"></param>
        /// <returns></returns>
        public bool CheckIsOnsale(MenuInfo menuInfo)
        {
            var onsaleInfo = GetOnsaleMenuInfo(menuInfo.cookbookType);
            // Matches by id, so a MenuInfo built separately for the same menu still counts.
            return onsaleInfo != null && onsaleInfo.id == menuInfo.id;
        }

        public bool TryUpdateHighScore(int menuId, float score)
        {
            // Returns true only for a strictly higher score on a cookbook the player has; equal
            // scores and unknown ids return false.
            if (info.cookbooks.TryGetValue(menuId, out Cookbook book) && score > book.HighScore)
            {
                book.HighScore = score;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Unknown menu ids read as a high score of 0.
        /// </summary>
        public float GetTargetMenuHighScore(int menuId)
        {
            if (info.cookbooks.TryGetValue(menuId, out Cookbook book))
            {
                return book.HighScore;
            }

            return 0f;
        }

        /// <summary>
        /// 获取厨师等级
        /// </summary>
        /// <param name="cookbookType"></param>
        /// <returns></returns>
        public int GetChefLv(CookbookType cookbookType)
        {
            // Levels are stored in a list indexed by the CookbookType value, so the list needs one
            // entry per type.
            return info.chefLvs[(int)cookbookType];
        }

        /// <summary>
        /// 判断当前厨师是否已经满级
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsChefMaxLevel(CookbookType type)
        {
            // Compared with >=, so a level above the table's MaxLevel still counts as maxed.
            return GetChefLv(type) >= DataManager.Instance.m_TableMgr.m_ChefLevelTable.MaxLevel;
        }

        /// <summary>
        /// 增加厨师等级
        /// </summary>
        /// <param name="cookbookType"></param>
        /// <param name="addLv"></param>
        public void AddChefLv(CookbookType cookbookType, int addLv = 1)
        {
            // The price is read before the level is raised, so it is the cost of the current
            // level's row; there is no affordability check here and ConsumeChip floors chips at
            // zero.
            ConsumeChip(GetChefInfo(cookbookType).chefUpPrice);//消费钱
            info.chefLvs[(int)cookbookType] += addLv;
            onChefUpgrade.Emit(cookbookType);
        }

        /// <summary>
        /// 计算厨师的每份的菜谱准备时间
        /// </summary>
        public float GetChefCookTime(int cookAbility, int cookDifficulty)
        {
            // Ready time falls as ability exceeds difficulty. Example: standard 10,
            // levelTimeDifference 0.5, ability 8, difficulty 4 gives 10 - 4 × 0.5 = 8, then
            // clamped to the min and max cooking times.
            float diff = cookAbility - cookDifficulty;
            float diffTime = diff * generalSetInfo.levelTimeDifference;//每一马力时间差
            float cookTime = generalSetInfo.standardCookingTime - diffTime;
            return Mathf.Clamp(cookTime, generalSetInfo.minCookingTime, generalSetInfo.maxCookingTime);
        }

        /// <summary>
        /// 获取厨师等级信息
        /// </summary>
        public ChefLevelInfo GetChefInfo(CookbookType cookbookType)
        {
            // Uses the chef's saved level for this type.
            int chefLv = GetChefLv(cookbookType);
            return GetChefInfo(cookbookType, chefLv);
        }
        /// <summary>
        /// 获取厨师等级信息
        /// </summary>
        public ChefLevelInfo GetChefInfo(CookbookType cookbookType, int chefLv)
        {
            // Reads the level row first, then the per-type values from it through Get.
            var chefTable = DataManager.Instance.m_TableMgr.m_ChefLevelTable;
            var chefInfo = chefTable.GetInfoByLv(chefLv);
            return chefInfo.Get(cookbookType);
        }

        /// <summary>
        /// 获取当前渔夫等级
        /// </summary>
        public int GetSeaCatcherLv(CookbookType cookbookType)
        {
            // Indexed by the CookbookType value, like the chef levels.
            return info.seaCatcherLvs[(int)cookbookType];
        }

        /// <summary>
        /// 判断当前渔夫是否已经满级
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsSeaCatherMaxLevel(CookbookType type)
        {
            // Uses >= against the fisherman table's MaxLevel, like the chef check.
            return GetSeaCatcherLv(type) >= DataManager.Instance.m_TableMgr.m_FisherManLevelTable.MaxLevel;
        }

        /// <summary>
        /// 增加渔夫等级
        /// </summary>
        public void AddSeaCatcherLv(CookbookType cookbookType, int addLv = 1)
        {
            // Charges the current level's fisherman price before raising the level, the same order
            // as AddChefLv.
            ConsumeChip(GetSeaCatcherInfo(cookbookType).fisherManUpPrice);//消费钱
            info.seaCatcherLvs[(int)cookbookType] += addLv;
            onSeaCatcherUpgrade.Emit(cookbookType);
        }

        /// <summary>
        /// 捕海鲜准备时间
        /// </summary>
        public float GetSeaCatcherReadyTime(int fishingAbility, int cookDifficulty)
        {
            // Same formula and the same general tuning values as the chef cook time, with fishing
            // ability in place of cook ability.
            float diff = fishingAbility - cookDifficulty;
            float diffTime = diff * generalSetInfo.levelTimeDifference;//每一马力时间差
            float cookTime = generalSetInfo.standardCookingTime - diffTime;
            return Mathf.Clamp(cookTime, generalSetInfo.minCookingTime, generalSetInfo.maxCookingTime);
        }

        /// <summary>
        /// Uses the fisherman's saved level for this type.
        /// </summary>
        public FisherManLevelInfo GetSeaCatcherInfo(CookbookType cookbookType)
        {
            int seaCatcherLv = GetSeaCatcherLv(cookbookType);
            return GetSeaCatcherInfo(cookbookType, seaCatcherLv);
        }

        /// <summary>
        /// Reads the level row, then the per-type values from it through Get.
        /// </summary>
        public FisherManLevelInfo GetSeaCatcherInfo(CookbookType cookbookType, int seaCatcherLv)
        {
            var seaCatcherTable = DataManager.Instance.m_TableMgr.m_FisherManLevelTable;
            var seaCatcherInfo = seaCatcherTable.GetInfoByLv(seaCatcherLv);
            return seaCatcherInfo.Get(cookbookType);
        }

        /// <summary>
        /// 计算当前某个类型的每分钟一队能收入的每分钟的金额
        /// </summary>
        /// <param name="cookbookType"></param>
        /// <returns></returns>
        public HugeNum GetOneTeamIncomePerMin(CookbookType cookbookType)
        {
            // A type with nothing on sale earns default(HugeNum).
            var onsaleMenu = GetOnsaleMenuInfo(cookbookType);
            if (onsaleMenu == null)
            {
                return default(HugeNum);
            }
            var chefInfo = GetChefInfo(cookbookType);//当前菜谱需要厨师等级.
            var cookTime = GetChefCookTime(chefInfo.cookAbility, onsaleMenu.difficulty);//当前厨师

            var seaCatcherInfo = GetSeaCatcherInfo(cookbookType);
            var seaCatcherTime = GetSeaCatcherReadyTime(seaCatcherInfo.fishingAbility, onsaleMenu.difficulty);

            // One serving waits for the slower of chef and fisherman plus a fixed 3, and the
            // result is scaled to a minute. Example: qualityPrice 120, cook time 5, fishing time 9
            // gives 120 / (9 + 3) × 60 = 600.
            return onsaleMenu.qualityPrice / (Mathf.Max(cookTime, seaCatcherTime) + 3) * 60;
        }

        /// <summary>
        /// 检查当前的最佳收入的菜品类型
        /// </summary>
        /// <returns></returns>
        public int CheckCurrentBastIncome()
        {

            // Indices 0, 1 and 2 stand for Tatoo, SteamBoil and Frying in that order.
            var i1 = GetOneTeamIncomePerMin(CookbookType.Tatoo);
            var i2 = GetOneTeamIncomePerMin(CookbookType.SteamBoil);
            var i3 = GetOneTeamIncomePerMin(CookbookType.Frying);
            // Stays -1 unless one type strictly beats both others, e.g. incomes 500, 500 and 100
            // tie, so -1 is returned; all zero also gives -1.
            int target = -1;
            if (i1 > i2 && i1 > i3)
            {
                target = 0;
            }
            else if (i2 > i1 && i2 > i3)
            {
                target = 1;
            }
            else if (i3 > i1 && i3 > i2)
            {
                target = 2;
            }

            return target;
        }
        /// <summary>
        /// 检测菜品类型是否解锁
        /// </summary>
        /// <param name="cookbookType"></param>
        /// <returns></returns>
        public bool CheckCookbookTypeIsUnlock(CookbookType cookbookType)
        {
            // Types missing from the dictionary read as locked.
            info.unlockCookbookTypes.TryGetValue(cookbookType, out bool state);
            return state;
        }
        /// <summary>
        /// 检测是否有解锁的菜谱
        /// </summary>
        public bool CheckIsHaveUnlcokCookbookType()
        {
            // True as soon as the dictionary has any key.
            return info.unlockCookbookTypes.Count > 0;
        }
        /// <summary>
        /// 解锁菜品类型
        /// </summary>
        /// <param name="cookbookType"></param>
        public void UnlockCookbookType(CookbookType cookbookType)
        {
            // Stores true for the type and announces it, even when it was already unlocked.
            info.unlockCookbookTypes[cookbookType] = true;
            onUnlockCookbookType.Emit(cookbookType);
        }
        /// <summary>
        /// 通过海鲜类型信息获取海鲜图鉴显示信息
        /// </summary>
        /// <param name="seafoodType"></param>
        /// <returns></returns>
        public List<HandBookInfo> GetHandBookInfosByType(SeafoodType seafoodType)
        {
            // An old save may have no handbook list, so a null one is replaced with an empty list
            // before use.
            info.handBookIds = info.handBookIds == null ? new List<int>() : info.handBookIds;
            List<HandBookInfo> infos = DataManager.Instance.m_TableMgr.m_HandBookTable.GetTargetFoodsInfos(seafoodType);
            // Sets isUnlock on each table entry for the seafood type by whether its id is in the
            // saved list; Contains is a linear search.
            for (int i = 0; i < infos.Count; i++)
            {
                if (info.handBookIds.Contains(infos[i].id))
                {
                    infos[i].isUnlock = true;
                }
                else
                {
                    infos[i].isUnlock = false;
                }
            }
            return infos;
        }
        /// <summary>
        /// 通过划水的海鲜Ids解锁图鉴
        /// </summary>
        public void UnlockHandBookById(int id)
        {
            // Creates the list when missing, then adds the id once; repeated ids are ignored.
            info.handBookIds = info.handBookIds == null ? new List<int>() : info.handBookIds;
            if (!info.handBookIds.Contains(id))
            {
                info.handBookIds.Add(id);
            }
        }

        //广告相关-----------------------------------------------------------------

        /// <summary>
        /// 计入玩家广告状态
        /// </summary>
        /// <param name="id"></param>
        public void UpdateBuffDataById(int id, float timeLeft)
        {
            // Overwrites any earlier remaining time for the id.
            info.buffStateData[id] = timeLeft;
        }
        /// <summary>
        /// Counts activations per ad point id, starting from 0 for a new id; by default each call
        /// adds 1.
        /// </summary>
        public void UpdateAdPointActiveTime(int id, int time = 1)
        {
            // The entry must exist before the += below, so a new id is first set to 0.
            if (!info.adPointActiveTime.ContainsKey(id))
            {
                info.adPointActiveTime[id] = 0;
            }
            info.adPointActiveTime[id] += time;
        }

        /// <summary>
        /// Unknown ids read as 0.
        /// </summary>
        public int GetAdPointActiveTimeById(int id)
        {
            info.adPointActiveTime.TryGetValue(id, out int state);
            return state;
        }
        public int GetAdPointActiveTimeById(AdPointType type)
        {
            // Enum values map to ids one higher, so an AdPointType of value 0 reads key 1.
            info.adPointActiveTime.TryGetValue((int)type + 1, out int state);
            return state;
        }
        /// <summary>
        /// 获取玩家目标数据锁定状态
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetTargetLockState(string key)
        {
            // Missing keys read as unlocked (false).
            if (info.lockStatePool.ContainsKey(key))
            {
                info.lockStatePool.TryGetValue(key, out var state);
                return state;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 设置玩家目标数据锁定状态
        /// </summary>
        /// <param name="key"></param>
        /// <param name="state"></param>
        public void SetTargetLockState(string key, bool state)
        {
            // Overwrites or adds the flag for the key.
            info.lockStatePool[key] = state;
        }
    }
}
