/*
 * Holds the single local account in memory and persists it through SaveHelper and
 * EncryptionService. Load has to run before the Find and Update methods, which use data without a
 * null check. Load keeps the saved file only when all three parts are present. Otherwise it builds
 * an account from the text asset, filling any missing part with a new object, and writes it at
 * once. Each Update replaces one part and rewrites both files, and Shutdown writes again only when
 * an account is loaded.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// 单机数据库：本机账号（玩家、背包、游玩状态）保存在 Application.persistentDataPath 下的存档文件里，
    /// 下次启动时读回。没有存档时按默认的新用户数据（Resources/NewUserData）建立新账号。
    /// 存档版本写在 Version.json，启动时由 VerifyGameDoc 校验。
    /// </summary>
    public class DatabaseService
    {
        public const string AccountFileName = "Account.json";
        public const string VersionFileName = "Version.json";
        public const string NewUserDataResource = "NewUserData";

        /// <summary>
        /// This is null until Load runs, and the Find and Update methods dereference it, so calling
        /// them first throws NullReferenceException.
        /// </summary>
        private NewUserData data;

        #region Singleton
        private class Nested
        {
            internal static readonly DatabaseService instance = new DatabaseService();
        }

        public static DatabaseService Instance
        {
            get { return Nested.instance; }
        }
        #endregion

        private DatabaseService()
        {
        }

        public static string AccountPath
        {
            get { return Path.Combine(Application.persistentDataPath, AccountFileName); }
        }

        public static string VersionPath
        {
            get { return Path.Combine(Application.persistentDataPath, VersionFileName); }
        }

        /// <summary>
        /// 读取存档；没有存档（或存档无法读取）时建立新账号并保存。返回是否新建了账号。
        /// </summary>
        public bool Load()
        {
            var encryption = EncryptionService.Instance;
            data = SaveHelper.Load<NewUserData>(AccountPath, encryption);
            // A file that decrypts and parses but lacks any of the three parts counts as no save.
            // It is replaced by a fresh account, not repaired.
            if (data != null && data.player != null && data.inventory != null && data.state != null)
            {
                Debug.LogFormat("Load game save {0}", AccountPath);
                return false;
            }

            data = CreateNewUserData();
            Debug.LogFormat("Create new game save {0}", AccountPath);
            // Saving at once lets the next Load find the file, so a new account is only built
            // again when this save fails.
            Save();
            return true;
        }

        private NewUserData CreateNewUserData()
        {
            NewUserData newData = null;
            var asset = Resources.Load<TextAsset>(NewUserDataResource);
            if (asset != null)
            {
                // The asset is read with the same settings as the save file, so object creation is
                // handled the same way in both.
                newData = JsonConvert.DeserializeObject<NewUserData>(asset.text, SaveHelper.Settings);
            }
            else
            {
                Debug.LogWarningFormat("No default user data (Resources/{0}); the new account starts empty", NewUserDataResource);
            }
            if (newData == null)
            {
                newData = new NewUserData();
            }

            if (newData.player == null)
            {
                newData.player = new Player();
            }
            if (newData.inventory == null)
            {
                newData.inventory = new Inventory();
            }
            if (newData.state == null)
            {
                newData.state = new State();
                // Only a State created here is Reset. A state that came from the asset is kept as
                // written.
                newData.state.Reset();
            }
            // The version is always set to the current one, overriding any version the asset
            // carried.
            newData.version = new Version();
            newData.version.saveVersion = Version.CurrentVersion;
            return newData;
        }

        public Player FindPlayer()
        {
            return data.player;
        }

        public Inventory FindInventory()
        {
            return data.inventory;
        }

        public State FindState()
        {
            return data.state;
        }

        public void Update(Player player)
        {
            data.player = player;
            // Every Update serializes, encrypts and writes the whole account plus the version
            // file.
            Save();
        }

        public void Update(Inventory inventory)
        {
            data.inventory = inventory;
            Save();
        }

        public void Update(State state)
        {
            data.state = state;
            Save();
        }

        public void Shutdown()
        {
            // Before Load there is nothing to write, and Save itself assumes data is set.
            if (data != null)
            {
                Save();
            }
        }

        private void Save()
        {
            var encryption = EncryptionService.Instance;
            // A loaded save with no version object gets the current one, which is then written to
            // both files.
            if (data.version == null)
            {
                data.version = new Version();
                data.version.saveVersion = Version.CurrentVersion;
            }
            SaveHelper.Save(AccountPath, data, encryption);
            // The version object is also written on its own to VersionPath, after the account file
            // and with the same encryption.
            SaveHelper.Save(VersionPath, data.version, encryption);
        }
    }
}
