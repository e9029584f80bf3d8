/*
 * Tracks which tutorial steps are done, using the Tutorials record in GameController's save data.
 * The info getter repairs a missing record or dictionary before returning it, so the other two
 * methods can use progresses directly. A step counts as finished once its key exists; the stored
 * bool is never read. Changes stay in memory until GameController.SaveToLocal reassigns Tutorials
 * and flushes.
 */
using JalriDor.DataTemplates;
using System.Collections.Generic;
using UnityEngine;
using DORLABEX.Util;

namespace JalriDor.Controllers
{
    public class GuideController : MBSingleton<GuideController>
    {
        public TemplateTutorials info
        {
            get
            {
                if (GameController.Instance.saveData.Tutorials == null)
                {
                    GameController.Instance.saveData.Tutorials = new TemplateTutorials
                    {
                        progresses = new Dictionary<TutorialsProgress, bool>()
                    };
                }
                if (GameController.Instance.saveData.Tutorials.progresses == null)
                {
                    GameController.Instance.saveData.Tutorials.progresses = new Dictionary<TutorialsProgress, bool>();
                }
                return GameController.Instance.saveData.Tutorials;
            }
        }
        //检查当前引导步骤是否已经完成
        public bool ChekGuideStepFinish(TutorialsProgress tutorialsProgress)
        {
            return info.progresses.ContainsKey(tutorialsProgress);
        }

        //设置引导完成状态
        public void SetGuideFinish(TutorialsProgress tutorialsProgress)
        {
            // Dictionary.Add throws on a duplicate key, hence the check; marking a step twice does
            // nothing.
            if (!info.progresses.ContainsKey(tutorialsProgress))
                info.progresses.Add(tutorialsProgress, true);
        }
    }
}
