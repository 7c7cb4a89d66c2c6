/*
 * Serializes objects to indented JSON with shared settings, encrypts the text when an
 * EncryptionService is given, and writes it through a temporary file; Load reverses these steps.
 * Both methods catch every exception and log it through Unity, so callers get default(T) or false
 * instead of an exception.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// 存档读写：对象以 JSON 保存，经 EncryptionService 加密后写入文件。
    /// </summary>
    public static class SaveHelper
    {
        /// <summary>
        /// Replace makes the deserializer build new collections instead of adding into ones a
        /// constructor already filled, so saved items are not appended to defaults. Ignore skips a
        /// property that would loop back to an object already being written.
        /// </summary>
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Formatting = Formatting.Indented,
        };

        public static JsonSerializerSettings Settings
        {
            get { return settings; }
        }

        /// <summary>读取存档；文件不存在或无法解析时返回 default(T)。</summary>
        public static T Load<T>(string path, EncryptionService encryption)
        {
            if (!File.Exists(path))
            {
                // A missing file is the normal first-run case and is not logged, unlike a failure
                // to read or parse.
                return default(T);
            }
            try
            {
                var text = File.ReadAllText(path);
                if (encryption != null)
                {
                    text = encryption.Decrypt(text);
                }
                // With a null encryption service the file is read as plain JSON.
                return JsonConvert.DeserializeObject<T>(text, settings);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("Load save {0} failed: {1}", path, e.Message);
                return default(T);
            }
        }

        /// <summary>写入存档（先写临时文件再替换，写到一半不会坏掉旧存档）。</summary>
        public static bool Save<T>(string path, T data, EncryptionService encryption)
        {
            try
            {
                var text = JsonConvert.SerializeObject(data, settings);
                if (encryption != null)
                {
                    text = encryption.Encrypt(text);
                }
                var directory = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                // The new text goes to path.tmp first, and the old file is deleted only after that
                // write succeeds. File.Move then renames the temp file, since Move does not
                // overwrite an existing target.
                var temp = path + ".tmp";
                File.WriteAllText(temp, text);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                File.Move(temp, path);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("Save {0} failed: {1}", path, e.Message);
                return false;
            }
        }
    }
}
