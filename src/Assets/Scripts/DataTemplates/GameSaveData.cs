/*
 * Wraps a SaveAdapter file with typed properties for six keys, each caching its value in memory
 * after the first read. Every key follows the same pattern. The property getter calls an OrDefault
 * method that reads the adapter once and then returns the cache. The setter writes to the adapter
 * and the cache together. Query, Exists and Remove look up or drop the key. GameController calls
 * Flush after changing values. GameSettlInfo is a separate plain record of one catch-sea
 * settlement: result, level configs, experience, reward and time left.
 */
using UnityEngine;
using System.Collections.Generic;
using DORLABEX.Math;
using DORLABEX.Saving;
using JalriDor.ScriptTables;

namespace JalriDor.DataTemplates
{
    public class SaveData
    {
        /// <summary>
        /// The one adapter for the file; the per-key caches below sit in front of it.
        /// </summary>
        private SaveAdapter _api;
        public SaveAdapter adapter => _api;

        public SaveData(string path, string password, bool suppressTypeError)
        {
            _api = new SaveAdapter(path, password, suppressTypeError);
        }

        public void Flush()
        {
            _api.Flush();
        }

        /// <summary>
        /// Clear and Delete act on the adapter only. The loaded flags and cached values stay as
        /// they were, so getters keep returning previously loaded objects until that key's Remove
        /// runs.
        /// </summary>
        public void Clear()
        {
            _api.Clear();
        }

        public void Delete()
        {
            _api.DeleteFile();
        }

        /// <summary>
        /// Cache-and-flag pair. The flag, not a null check, marks a value as loaded, so a null read
        /// from the file or from a default is cached too.
        /// </summary>
        private TemplateSettings _mem_gameSettings;
        private bool _loaded_gameSettings;
        /// <summary>设置</summary>
        public TemplateSettings gameSettings {
            get => this.gameSettingsOrDefault();
            set {
                _api.Set("gameSettings", value);
                _mem_gameSettings = value;
                _loaded_gameSettings = true;
            }
        }

        /// <summary>设置</summary>
        public TemplateSettings gameSettingsOrDefault(TemplateSettings defaultValue = null)
        {
            // The default counts only on the first read; later calls return the cache whatever
            // default is passed. For example, gameSettingsOrDefault(a) returning null caches null,
            // and gameSettingsOrDefault(b) afterwards still returns null.
            if (!_loaded_gameSettings) {
                _mem_gameSettings = _api.Get("gameSettings", defaultValue);
                _loaded_gameSettings = true;
            }
            return _mem_gameSettings;
        }

        public bool gameSettingsQuery(out TemplateSettings value)
        {
            // Once loaded, this returns true with the cached value, even when that value came from
            // a default rather than from the file.
            if (_loaded_gameSettings) {
                value = _mem_gameSettings;
                return true;
            }
            // A hit is cached. A miss caches nothing, so a later getter still goes to the adapter.
            if (_api.TryGet("gameSettings", out value)) {
                _mem_gameSettings = value;
                _loaded_gameSettings = true;
                return true;
            }
            value = default;
            return false;
        }

        public bool gameSettingsExists()
        {
            // Asks the adapter directly and never looks at the cache.
            return _api.HasKey("gameSettings");
        }

        public void gameSettingsRemove()
        {
            // Clearing the flag makes the next read go back to the adapter.
            _loaded_gameSettings = false;
            _mem_gameSettings = default;
            _api.Remove("gameSettings");
        }

        /// <summary>
        /// GameController replaces a missing list and trims it to eight entries on every launch.
        /// </summary>
        private List<string> _mem_historyVersion;
        private bool _loaded_historyVersion;
        /// <summary>历史版本</summary>
        public List<string> historyVersion {
            get => this.historyVersionOrDefault();
            set {
                _api.Set("historyVersion", value);
                _mem_historyVersion = value;
                _loaded_historyVersion = true;
            }
        }

        /// <summary>历史版本</summary>
        public List<string> historyVersionOrDefault(List<string> defaultValue = null)
        {
            if (!_loaded_historyVersion) {
                // Same single-read rule as gameSettings: after this first read, a different
                // default has no effect.
                _mem_historyVersion = _api.Get("historyVersion", defaultValue);
                _loaded_historyVersion = true;
            }
            return _mem_historyVersion;
        }

        public bool historyVersionQuery(out List<string> value)
        {
            if (_loaded_historyVersion) {
                value = _mem_historyVersion;
                return true;
            }
            if (_api.TryGet("historyVersion", out value)) {
                _mem_historyVersion = value;
                _loaded_historyVersion = true;
                return true;
            }
            value = default;
            return false;
        }

        public bool historyVersionExists()
        {
            return _api.HasKey("historyVersion");
        }

        public void historyVersionRemove()
        {
            _loaded_historyVersion = false;
            _mem_historyVersion = default;
            _api.Remove("historyVersion");
        }

        /// <summary>
        /// With no stored key, the bool default false is cached. GameController treats that as a
        /// first run.
        /// </summary>
        private bool _mem_isInit;
        private bool _loaded_isInit;
        /// <summary>是否初始化过游戏</summary>
        public bool isInit {
            get => this.isInitOrDefault();
            set {
                _api.Set("isInit", value);
                _mem_isInit = value;
                _loaded_isInit = true;
            }
        }

        /// <summary>是否初始化过游戏</summary>
        public bool isInitOrDefault(bool defaultValue = default)
        {
            if (!_loaded_isInit) {
                _mem_isInit = _api.Get("isInit", defaultValue);
                _loaded_isInit = true;
            }
            return _mem_isInit;
        }

        public bool isInitQuery(out bool value)
        {
            if (_loaded_isInit) {
                value = _mem_isInit;
                return true;
            }
            // TryGet fills value; on a miss it is reset to false below and nothing is cached.
            if (_api.TryGet("isInit", out value)) {
                _mem_isInit = value;
                _loaded_isInit = true;
                return true;
            }
            value = default;
            return false;
        }

        public bool isInitExists()
        {
            return _api.HasKey("isInit");
        }

        public void isInitRemove()
        {
            _loaded_isInit = false;
            _mem_isInit = default;
            _api.Remove("isInit");
        }

        /// <summary>
        /// GuideController replaces a null record here with an empty one through this setter.
        /// </summary>
        private TemplateTutorials _mem_Tutorials;
        private bool _loaded_Tutorials;
        public TemplateTutorials Tutorials {
            get => this.TutorialsOrDefault();
            set {
                // Same write-then-cache order as the other setters, so the cache and the adapter
                // get the same reference.
                _api.Set("Tutorials", value);
                _mem_Tutorials = value;
                _loaded_Tutorials = true;
            }
        }

        public TemplateTutorials TutorialsOrDefault(TemplateTutorials defaultValue = null)
        {
            if (!_loaded_Tutorials) {
                _mem_Tutorials = _api.Get("Tutorials", defaultValue);
                _loaded_Tutorials = true;
            }
            return _mem_Tutorials;
        }

        public bool TutorialsQuery(out TemplateTutorials value)
        {
            if (_loaded_Tutorials) {
                value = _mem_Tutorials;
                return true;
            }
            if (_api.TryGet("Tutorials", out value)) {
                _mem_Tutorials = value;
                _loaded_Tutorials = true;
                return true;
            }
            value = default;
            return false;
        }

        public bool TutorialsExists()
        {
            return _api.HasKey("Tutorials");
        }

        public void TutorialsRemove()
        {
            _loaded_Tutorials = false;
            _mem_Tutorials = default;
            _api.Remove("Tutorials");
        }

        /// <summary>
        /// Callers mutate the returned object in place, and SaveToLocal assigns it back through the
        /// setter before flushing.
        /// </summary>
        private TemplateUserInfo _mem_userInfo;
        private bool _loaded_userInfo;
        /// <summary>用户信息</summary>
        public TemplateUserInfo userInfo {
            get => this.userInfoOrDefault();
            set {
                _api.Set("userInfo", value);
                _mem_userInfo = value;
                _loaded_userInfo = true;
            }
        }

        /// <summary>用户信息</summary>
        public TemplateUserInfo userInfoOrDefault(TemplateUserInfo defaultValue = null)
        {
            if (!_loaded_userInfo) {
                // A null default leaves the cache null until the first-run seeding assigns a
                // record.
                _mem_userInfo = _api.Get("userInfo", defaultValue);
                _loaded_userInfo = true;
            }
            return _mem_userInfo;
        }

        public bool userInfoQuery(out TemplateUserInfo value)
        {
            if (_loaded_userInfo) {
                value = _mem_userInfo;
                return true;
            }
            if (_api.TryGet("userInfo", out value)) {
                _mem_userInfo = value;
                _loaded_userInfo = true;
                return true;
            }
            value = default;
            return false;
        }

        public bool userInfoExists()
        {
            return _api.HasKey("userInfo");
        }

        public void userInfoRemove()
        {
            _loaded_userInfo = false;
            _mem_userInfo = default;
            _api.Remove("userInfo");
        }

        /// <summary>
        /// Stays null until the first-run seeding writes the save version. Later launches leave it
        /// unchanged.
        /// </summary>
        private string _mem_version;
        private bool _loaded_version;
        /// <summary>保存数据的版本号 用来做区分</summary>
        public string version {
            get => this.versionOrDefault();
            set {
                _api.Set("version", value);
                _mem_version = value;
                _loaded_version = true;
            }
        }

        /// <summary>保存数据的版本号 用来做区分</summary>
        public string versionOrDefault(string defaultValue = default)
        {
            if (!_loaded_version) {
                _mem_version = _api.Get("version", defaultValue);
                _loaded_version = true;
            }
            return _mem_version;
        }

        public bool versionQuery(out string value)
        {
            if (_loaded_version) {
                value = _mem_version;
                return true;
            }
            if (_api.TryGet("version", out value)) {
                _mem_version = value;
                _loaded_version = true;
                return true;
            }
            value = default;
            return false;
        }

        public bool versionExists()
        {
            return _api.HasKey("version");
        }

        public void versionRemove()
        {
            _loaded_version = false;
            _mem_version = default;
            _api.Remove("version");
        }

        /// <summary>
        /// The six key strings used by the accessors above. Each entry must match the literal
        /// inside its property's methods.
        /// </summary>
        public static readonly string[] AllKeys = {
            "gameSettings",
            "historyVersion",
            "isInit",
            "Tutorials",
            "userInfo",
            "version",
        };
    }

    /// <summary>
    /// Carried to listeners by GameController.onGameSettle.
    /// </summary>
    public class GameSettlInfo
    {
        /// <summary>
        /// 是否获得胜利
        /// </summary>
        public bool result;
        /// <summary>
        /// 等级信息
        /// </summary>
        public MenuInfo conf;
        /// <summary>
        /// 上一等级的信息
        /// </summary>
        public MenuInfo beforeConf;
        /// <summary>
        /// 当前经验
        /// </summary>
        public int currentExp;
        /// <summary>
        /// 当前等级
        /// </summary>
        public int currentLevel;
        /// <summary>
        /// 上一次的海底等级
        /// </summary>
        public int beforeRewardLv;
        /// <summary>
        /// 升级所需经验
        /// </summary>
        public int beforeRewardNextNeedExp;
        /// <summary>
        /// 当前奖励金额
        /// </summary>
        public HugeNum currentPrice;
        /// <summary>
        /// 捕捉海鲜加的经验
        /// </summary>
        public int addExp;
        /// <summary>
        /// 奖励经验
        /// </summary>
        public int rewardExp;
        /// <summary>
        /// 剩余时间
        /// </summary>
        public float timeLeft;
    }
}
