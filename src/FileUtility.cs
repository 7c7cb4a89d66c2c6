/*
 * Static helpers for file output: creating a path's parent folder, reading and writing JSON
 * through JsonExtension, and gathering the file paths under a folder tree. SaveToJson calls
 * PrepareOutputPath before writing, so nested output folders need not exist yet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Gravity {
	public static class FileUtility {
		public static void PrepareOutputPath(string path) {
			var directory = Path.GetDirectoryName(path);
			if (string.IsNullOrEmpty(directory)) {
				return;
			}
			if (!Directory.Exists(directory)) {
				Directory.CreateDirectory(directory);
			}
		}

		public static T LoadFromJson<T>(string path) {
			var json = File.ReadAllText(path);
			var data = JsonExtension.FromJson<T>(json);
			return data;
		}

		public static void SaveToJson(object obj, string path) {
			PrepareOutputPath(path);
			var json = JsonExtension.ToJson(obj,Formatting.Indented,new StringEnumConverter());
			File.WriteAllText(path,json);
		}

		/// <summary>
		/// Walks folders depth first, adding a folder's own files before recursing into its
		/// children; the Contains check skips paths already listed, so one list can be reused
		/// across calls.
		/// </summary>
		public static void GetFileListFromDirectory(string targetDirectory,List<string> fileList) {
			var files = Directory.GetFiles(targetDirectory);
			foreach (var file in files) {
				if (!fileList.Contains(file)) {
					fileList.Add(file);
				}
			}
			var childDirs = Directory.GetDirectories(targetDirectory);
			foreach (var childDir in childDirs) {
				GetFileListFromDirectory(childDir,fileList);
			}
		}

	}
}
