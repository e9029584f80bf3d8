/*
 * Runs one seafood-catching round for a menu. Initialize spawns every seafood, queues the ones the
 * menu needs as targets, fills showTargetCount target slots and starts the countdown. A catch goes
 * through CheckTarget, then CatchTarget, which empties the slot and parks the next target, then
 * UpdateTarget to show it, and finally DestoryTarget once the caught seafood is done. SetResult
 * marks the round finished, and Settle runs the settlement coroutine once, granting experience on
 * success. The countdown is also driven through GlobalEvent handlers, which are subscribed in
 * Initialize and removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using ChefOfJalriDor.UI;
using DORLABEX.Math;
using DORLABEX.UI;
using DORLABEX.Util;
using JalriDor.DataTemplates;
using JalriDor.Controllers;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using UnityEngine;

namespace JalriDor.Games
{
    /// <summary>
    /// Pairs a seafood's config with its spawned object; a null SeafoodInfo in a slot means the
    /// slot is empty.
    /// </summary>
    public class SeafoodInfo
    {
        public RawMaterialInfo conf; // 海鲜配置
        public Seafood seafood; // 海鲜对象
    }

    public class SeaPit : MonoBehaviour
    {
        #region Public Variables
        [Header("预制体")][Tooltip("海鲜根节点")] public Transform seafoodRoot;
        [Tooltip("海鲜预制体")] public Seafood seafoodPrefab;
        [Tooltip("显示目标个数")] public int showTargetCount = 3;
        [Tooltip("赶海时间")] public float shallowTime = 100;
        /// <summary>
        /// Needed seafood not yet shown, in creation order.
        /// </summary>
        [HideInInspector] public Queue<SeafoodInfo> targetSeafoods = new Queue<SeafoodInfo>();
        /// <summary>
        /// One entry per slot, with null for an empty slot.
        /// </summary>
        [HideInInspector] public List<SeafoodInfo> currentTargetSeafoods = new List<SeafoodInfo>();
        /// <summary>
        /// Target waiting to enter a slot, keyed by slot index; CatchTarget writes it and
        /// UpdateTarget reads it.
        /// </summary>
        [HideInInspector] public Dictionary<int, SeafoodInfo> nextTargets = new Dictionary<int, SeafoodInfo>();
        [HideInInspector] public MenuInfo conf;
        [HideInInspector] public HandsSpawner handsSpawner;
        #endregion

        #region Private Variables
        private CDTimer timer;
        private GeneralSetInfo generalSet;
        /// <summary>
        /// Seconds granted per catch, loaded from the general settings table.
        /// </summary>
        private float rewardTime = 1f;
        private bool isFinished = false;
        private bool result = false;
        /// <summary>
        /// Set by Settle so that the settlement coroutine starts only once.
        /// </summary>
        private bool isSettle = false;
        /// <summary>
        /// Seafood that have been caught but not yet passed to DestoryTarget.
        /// </summary>
        private List<Seafood> catchSeafoodList;

        private float totalRewardTime = 0f;
        private Coroutine coroutineRewardTime;
        /// <summary>
        /// While set, SetCDTimer ignores pause and resume requests and no time is granted.
        /// </summary>
        private bool isStopTimer = false;
        #endregion

        #region Public Functions
        /// <summary>
        /// Quick settle handler: applies the given result and settles with no delay.
        /// </summary>
        private void OnDebug_Settle(bool result)
        {
            SetResult(result);
            Settle(0f);
        }

        public void Initialize(MenuInfo conf)
        {
            this.conf = conf;
            rewardTime = DataManager.Instance.m_TableMgr.m_GeneralSetTable.infos[0].rewardTime;
            if (this.conf == null)
            {
                // Falls back to the menu with id 1 when none is given.
                this.conf = DataManager.Instance.m_TableMgr.m_MenuTable.GetInfoById(1);
            }
            isFinished = false;
            isSettle = false;
            isStopTimer = false;
            totalRewardTime = 0f;
            catchSeafoodList = new List<Seafood>();
            // Shuffles the spawn points before any seafood is created.
            PositionPoint.Shuffle();
            timer = this.gameObject.GetComponent<CDTimer>();
            handsSpawner = this.gameObject.GetComponent<HandsSpawner>();
            handsSpawner.Initialize();
            GlobalEvent.SetCDTimerState.Add(SetCDTimer, 1000); // 设置倒计时时间
            GlobalEvent.SetCDTimerCurrentTime.Add(SetCDCurrentTime, 1000); // 设置当前时间
            generalSet = DataManager.Instance.m_TableMgr.m_GeneralSetTable.infos[0];

            //[Debug] 赶海展示当前缺失食材的列表；
            GameController.Instance.OpenPanel<UILackFoodListInfoPanel>(null, false, UILevelSettle.UILevel.Common);
            GameController.Instance.QuickSettle.Add(OnDebug_Settle, 1000); // 快速结算，形成示意结算
            shallowTime = generalSet.standardDrivingTime;
            CreateData(this.conf);
            // Fills each slot from the queue and leaves null once the queue runs dry. With two
            // needed seafood and three slots, the slots become [a, b, null].
            for (int i = 0; i < showTargetCount; i++)
            {
                SeafoodInfo info = null;
                if (targetSeafoods.Count > 0)
                {
                    info = targetSeafoods.Dequeue();
                }
                else
                {
                    info = null;
                }
                currentTargetSeafoods.Add(info);
                GameController.Instance.onGameTargets.Emit(i, info, null);
            }

            timer.SetMaxTime(shallowTime);
            // Running out of time counts as a failure and settles after one second.
            timer.begin(() =>
            {
                SetResult(false);
                Settle(1f);
            });
            GameController.Instance.onGameCookbookIcon.Emit(this);
        }

        /// <summary>
        /// Pauses or resumes the countdown. Requests are ignored while SetTimerStop is in effect,
        /// so event handlers cannot restart a stopped timer.
        /// </summary>
        private void SetCDTimer(bool pause)
        {
            if(isStopTimer == true)
            {
                return;
            }

            if (pause == true)
            {
                timer.Pause();
            }
            else
            {
                timer.Continue();
            }
        }

        /// <summary>
        /// Handles time grants: the amount goes to timer.SetCurrentTime and is added to
        /// totalRewardTime, and a single coroutine shows the sum. Grants are ignored once the round
        /// is finished or the timer is stopped.
        /// </summary>
        private void SetCDCurrentTime(Transform transform, float timeCount)
        {
            if (isFinished == false && isStopTimer == false)
            {
                timer.SetCurrentTime(timeCount);
                totalRewardTime += timeCount;
                if (coroutineRewardTime == null)
                {
                    coroutineRewardTime = StartCoroutine(CoroutineRewardTimeTips(transform));
                }
            }
        }

        /// <summary>
        /// Waits until the end of the frame so that all grants made in the same frame show as one
        /// label; two catches with rewardTime 1 give "+2". A positive total is shown in green with
        /// a plus sign, and zero or a negative total in red.
        /// </summary>
        IEnumerator CoroutineRewardTimeTips(Transform transform)
        {
            yield return new WaitForEndOfFrame();
            FloatingLabel.FloatingLabelConf floatingLableConf;
            if (totalRewardTime > 0)
            {
                floatingLableConf = new FloatingLabel.FloatingLabelConf(Color.green, "<sprite name=\"1f60d\">+" + totalRewardTime.ToString());
            }
            else
            {
                floatingLableConf = new FloatingLabel.FloatingLabelConf(Color.red, "<sprite name=\"1f60d\">" + totalRewardTime.ToString());
            }
            GameController.Instance.onCreateFloatingLabelFT.Emit(transform, floatingLableConf);
            totalRewardTime = 0;
            coroutineRewardTime = null;
        }

        /// <summary>
        /// Spawns the needed, extra effective and interfering seafood, but only the needed ones
        /// become targets. materialIdArray and materialQuantityArray are read in parallel by index.
        /// </summary>
        private void CreateData(MenuInfo conf)
        {
            int realNeedMaterialCount = 0;
            for (int i = 0; i < conf.materialIdArray.Count; i++)
            {
                var materialId = conf.materialIdArray[i];
                var materialCounts = conf.materialQuantityArray[i];
                realNeedMaterialCount += materialCounts;
                for (int j = 0; j < materialCounts; j++)
                {
                    Seafood seafood = CreateOneSeafood(materialId);
                    targetSeafoods.Enqueue(new SeafoodInfo()
                    {
                        conf = seafood.conf,
                        seafood = seafood
                    });
                }
            }

            // 生成有效的海鲜
            var effectiveCounts = Mathf.FloorToInt(conf.totalSeafoodCount * conf.effectiveProbability) - realNeedMaterialCount;
            // Extra effective seafood fill the menu's effective share of the total beyond what is
            // needed, never going below zero. A total of 20, a probability of 0.5 and 4 needed
            // give floor(10) - 4 = 6.
            effectiveCounts = Mathf.Max(effectiveCounts, 0);
            for (int i = 0; i < effectiveCounts; i++)
            {
                // Extra effective seafood reuse random needed material ids, so they can match a
                // target type.
                int index = Random.Range(0, conf.materialIdArray.Count);
                int materialId = conf.materialIdArray[index];
                CreateOneSeafood(materialId);
            }

            // 生成无效的海鲜
            var interfereCounts = conf.totalSeafoodCount - effectiveCounts - realNeedMaterialCount;
            // The rest of the total are interfering picks; with the numbers above, 20 - 6 - 4 =
            // 10.
            interfereCounts = Mathf.Max(interfereCounts, 0);
            for (int i = 0; i < interfereCounts; i++)
            {
                int index = Random.Range(0, conf.interfereIdArray.Count);
                int materialId = conf.interfereIdArray[index];
                CreateOneSeafood(materialId);
            }
        }

        private Seafood CreateOneSeafood(int seafoodId)
        {
            Seafood seafood = Instantiate(seafoodPrefab, seafoodRoot);
            seafood.Initialize(seafoodId, this);
            seafood.gameObject.SetActive(true);
            return seafood;
        }

        /// <summary>
        /// Matches by config id, so any seafood whose type is shown in a slot counts, not only the
        /// queued instance.
        /// </summary>
        public bool CheckTarget(Seafood seafood)
        {
            return currentTargetSeafoods.Find(sf => sf != null && sf.conf.id == seafood.conf.id) != null;
        }

        /// <summary>
        /// Expects a seafood that CheckTarget accepted. Emits the reward time event, which
        /// SetCDCurrentTime handles here, records the catch, clears the first slot with the same id
        /// and parks the next queued target for it. The slot stays empty until UpdateTarget is
        /// called with the returned index.
        /// </summary>
        public int CatchTarget(Seafood seafood)
        {
            GlobalEvent.SetCDTimerCurrentTime.Emit(seafood.transform, rewardTime); // 赶海获取奖励时间
            catchSeafoodList.Add(seafood);
            int index = currentTargetSeafoods.FindIndex(sf => sf != null && sf.conf.id == seafood.conf.id);
            SeafoodInfo nextInfo = null;
            if (index != -1)
            {
                if (targetSeafoods.Count > 0)
                {
                    nextInfo = targetSeafoods.Dequeue();
                }
                else
                {
                    nextInfo = null;
                }
            }
            nextTargets[index] = nextInfo;

            currentTargetSeafoods[index] = null;

            return index;
        }

        public void UpdateTarget(int posIndex)
        {

            // Moves the parked target into the slot; it is null when the queue was already empty.
            currentTargetSeafoods[posIndex] = nextTargets[posIndex];

        }

        public void DestoryTarget(Seafood seafood)
        {
            catchSeafoodList.Remove(seafood);
            // Settles only once every caught seafood has been released and a result has already
            // been set.
            if (catchSeafoodList.Count <= 0 && CheckFinished())
            {
                Settle(1f);
            }
        }

        /// <summary>
        /// True when every slot is empty, including when there are no slots. CheckFinished differs:
        /// it reports the result flag.
        /// </summary>
        public bool CheckFinish()
        {
            bool isFinish = true;
            for (int i = 0; i < currentTargetSeafoods.Count; i++)
            {
                if (currentTargetSeafoods[i] != null)
                {
                    isFinish = false;
                    break;
                }
            }
            return isFinish;
        }

        public bool CheckFinished()
        {
            return isFinished;
        }

        public void SetResult(bool result)
        {
            this.result = result;
            isFinished = true;
            // Pauses the countdown unless SetTimerStop has already frozen it.
            SetCDTimer(true);
        }

        public bool GetResult()
        {
            return result;
        }

        private IEnumerator CoroutineSettle(float delay)
        {
            yield return new WaitForSeconds(delay);
            Debug.LogWarning("结算！");
            timer.Stop();
            MenuInfo beforeConf = new MenuInfo();
            // Experience comes from the remaining time, rounded up and capped. With 12.3 seconds
            // left and a cap of 10, this gives 13 and then 10.
            int addExp = Mathf.CeilToInt(timer.GetTimeLeft());
            addExp = Mathf.Min(addExp, generalSet.maxExperience);
            // Snapshots the menu before any experience is granted, so GameSettlInfo carries the
            // pre-grant values.
            beforeConf.Copy(conf);
            int beforeExp = conf.exp;
            int beforeLevel = conf.lv;
            HugeNum beforePrice = conf.qualityPrice;
            float timeLeft = timer.GetTimeLeft();
            int rewardExp = generalSet.rewardExperience;
            // These stay 99 and 999 when the round failed.
            int beforeRewardLv = 99;
            int beforeRewardNextNeedExp = 999;
            if (result == true)
            {
                UserController.Instance.AddCookbookExp(conf, addExp);
                // Level and next-level requirement are read between the two grants, after the time
                // experience and before the fixed reward.
                beforeRewardLv = conf.lv;
                beforeRewardNextNeedExp = conf.NextStarLevelExpNeed;
                UserController.Instance.AddCookbookExp(conf, rewardExp);
                GameController.Instance.catchSeaMenuInfo = null;
               
            }

            GameSettlInfo info = new GameSettlInfo()
            {
                result = result,
                conf = conf,
                beforeConf = beforeConf,
                currentExp = beforeExp,
                currentLevel = beforeLevel,
                beforeRewardLv = beforeRewardLv,
                beforeRewardNextNeedExp = beforeRewardNextNeedExp,
                currentPrice = beforePrice,
                addExp = addExp,
                rewardExp = rewardExp,
                timeLeft = timeLeft
            };
            GameController.Instance.onGameSettle.Emit(info);
            // Reports 1 for success and 2 for failure.
            MelravanGameAnalytics.melravan_game_scenemap(conf.id, (int)timer.GetTimeCost(), result == true ? 1 : 2, (int)timeLeft, conf.lv);
        }

        /// <summary>
        /// Only the first call has any effect; later calls return at once.
        /// </summary>
        public void Settle(float delay = 1f)
        {
            if (isSettle == true)
            {
                return;
            }
            isSettle = true;
            StartCoroutine(CoroutineSettle(delay));
        }

        private void OnDestroy()
        {
            GameController.Instance.QuickSettle.Remove(OnDebug_Settle);
            GlobalEvent.SetCDTimerCurrentTime.Remove(SetCDCurrentTime);
            GlobalEvent.SetCDTimerState.Remove(SetCDTimer);
        }

        /// <summary>
        /// Pauses before setting the flag, because SetCDTimer ignores requests while the flag is
        /// set.
        /// </summary>
        public void SetTimerStop()
        {
            SetCDTimer(true);
            isStopTimer = true;
        }

        /// <summary>
        /// Clears the flag first for the same reason, so that the resume goes through.
        /// </summary>
        public void SetTimerResume()
        {
            isStopTimer = false;
            SetCDTimer(false);
        }

        /// <summary>
        /// Returns the first slotted seafood currently in the Hide state, or null if there is none.
        /// </summary>
        public Seafood GetOneHideSeafood()
        {
            Seafood seafood = null;
            for (int i = 0; i < currentTargetSeafoods.Count; i++)
            {
                if (currentTargetSeafoods[i] != null && currentTargetSeafoods[i].seafood.stateMachine.GetCurrentStateId() == SeafoodStateId.Hide)
                {
                    seafood = currentTargetSeafoods[i].seafood;
                    break;
                }
            }
            return seafood;
        }
        #endregion
    }
}
