using System.IO;
using UnityEngine;
using GameCode.Common;
using System;

namespace GameCode.Flie {
	/// <summary>
	/// 游戏数据存储类
	/// </summary>
	public abstract class GameFile<T> : GameMonoSingleton<T> where T : GameFile<T> {
		private string version = "0.0.1";

		/// <summary>
		/// 保存方法
		/// </summary>
		/// <param name="json"></param>
		public abstract void Save(GlobalJson json);

		/// <summary>
		/// 加载方法
		/// </summary>
		/// <returns></returns>
		public abstract GlobalJson Load();

		/// <summary>
		/// 加载默认值
		/// </summary>
		/// <returns></returns>
		public abstract GlobalJson Default();

		/// <summary>
		/// 获取文件路径
		/// </summary>
		private string rootPath {
			get {
				// The Windows editor saves under streamingAssetsPath; every other platform under
				// persistentDataPath.
				string path = "";
				if (Application.platform == RuntimePlatform.Android) {
					// The version is part of the path, so after SetVersion, files saved under
					// another version are not found.
					path = Application.persistentDataPath + "/" + version + "/";
				} else if (Application.platform == RuntimePlatform.WindowsEditor) {
					path = Application.streamingAssetsPath + "/" + version + "/";
				} else {
					path = Application.persistentDataPath + "/" + version + "/";
				}
				return path;
			}
		}
		/// <summary>
		/// 获取版本
		/// </summary>
		public string Version {
			get {
				return version;
			}
		}
		/// <summary>
		/// 设置版本
		/// </summary>
		/// <param name="ver"></param>
		public void SetVersion(GameVersion.Version ver) {
			// For example, Big 1, Middle 2, Small 3 gives "1.2.3".
			version = ver.Big + "." + ver.Middle + "." + ver.Small;
		}

		/// <summary>
		/// 储存文件方法
		/// </summary>
		/// <param name="fileName">文件名称</param>
		/// <param name="json">游戏json数据</param>
		protected void SaveFile(string fileName, GlobalJson json) {
			//如果路径不存在，则创建路径
			if (!Directory.Exists(rootPath)) {
				Directory.CreateDirectory(rootPath);
			}
			//如果文件不存在，则创建最深文件
			if (!File.Exists(rootPath + fileName)) {
				var file = File.Create(rootPath + fileName);
				file.Close();
				file.Dispose();
			}
			//创建文件流
			var writer = new StreamWriter(rootPath + fileName);
			// StreamWriter replaces the whole file with this text.
			//写入游戏数据
			writer.Write(JsonUtility.ToJson(json));
			writer.Flush();
			writer.Close();
			writer.Dispose();
		}

		/// <summary>
		/// 加载文件方法
		/// </summary>
		/// <param name="fileName">文件名称</param>
		/// <param name="jsonLength">游戏数据长度</param>
		/// <param name="FileError">文件加载失败回调</param>
		/// <returns>游戏json数据</returns>
		protected GlobalJson LoadFile(string fileName, int jsonLength, Action FileError = null) {
			// Values holds jsonLength nulls. This is returned only when parsing throws.
			GlobalJson json = new GlobalJson();
			json.Values = new string[jsonLength];
			//如果路径不存在，则创建路径
			if (!Directory.Exists(rootPath)) {
				Directory.CreateDirectory(rootPath);
			}
			//如果文件不存在，则创建最深文件
			if (!File.Exists(rootPath + fileName)) {
				// A missing file is created empty. Empty text ends in the catch below, so
				// FileError fires and the blank default is returned.
				var file = File.Create(rootPath + fileName);
				file.Dispose();
				file.Close();
			}
			//创建文件流
			var reader = new StreamReader(rootPath + fileName);
			string dataJson = reader.ReadToEnd();
			reader.Close();
			reader.Dispose();
			GlobalJson loaded;

			try {
				//加载游戏数据到json数据实例中
				loaded = JsonUtility.FromJson<GlobalJson>(dataJson);
				//判断加载的游戏数据是否为标准
				if (loaded.Values.Length != jsonLength) {
					// On a length mismatch, FileError fires but the loaded data is still returned.
					if (FileError != null)
						FileError();
				}
				json = loaded;
			} catch {
				//加载的json数据异常
				if (FileError != null)
					FileError();
			}
			//返回json数据
			return json;
		}
	}
}
