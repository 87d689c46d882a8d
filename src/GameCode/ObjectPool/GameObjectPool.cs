/*
 * Keeps, for each pool name, a stack of inactive clones of a prefab, filled up front from the
 * configs passed to the constructor. Open pops a clone, or makes a new one when the stack is
 * empty, and activates it. Close deactivates a clone and pushes it back for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameCode.ObjectPool {
	/// <summary>
	/// 游戏物体对象池：每个名称一组预制体的克隆
	/// </summary>
	public class GameObjectPool {
		/// <summary>
		/// 对象池配置
		/// </summary>
		public struct PoolConfig {
			public string Name;
			public int Count;
			public GameObject Prefab;
		}

		/// <summary>
		/// 创建配置
		/// </summary>
		/// <param name="name">池名称</param>
		/// <param name="count">预先创建数量</param>
		/// <param name="prefab">预制体</param>
		public static PoolConfig Config(string name, int count, GameObject prefab) {
			PoolConfig config;
			config.Name = name;
			config.Count = count;
			config.Prefab = prefab;
			return config;
		}

		private Dictionary<string, PoolConfig> configs = new Dictionary<string, PoolConfig>();
		//空闲物体
		private Dictionary<string, Stack<GameObject>> frees = new Dictionary<string, Stack<GameObject>>();

		public GameObjectPool(params PoolConfig[] pools) {
			for (int i = 0; i < pools.Length; i++) {
				// When a name repeats, the later config and its new stack replace the earlier
				// ones.
				configs[pools[i].Name] = pools[i];
				frees[pools[i].Name] = new Stack<GameObject>();
				for (int c = 0; c < pools[i].Count; c++) {
					frees[pools[i].Name].Push(Create(pools[i]));
				}
			}
		}

		private GameObject Create(PoolConfig config) {
			// 克隆放在预制体的父物体下，未激活
			GameObject obj = Object.Instantiate(config.Prefab, config.Prefab.transform.parent);
			obj.SetActive(false);
			return obj;
		}

		/// <summary>
		/// 取出一个物体并激活，没有空闲时再克隆一个
		/// </summary>
		public GameObject Open(string name) {
			// An unknown name throws KeyNotFoundException from the dictionary indexer here; only
			// Close skips unknown names.
			Stack<GameObject> free = frees[name];
			GameObject obj = free.Count > 0 ? free.Pop() : Create(configs[name]);
			obj.SetActive(true);
			return obj;
		}

		/// <summary>
		/// 回收物体，空物体或未知名称不处理
		/// </summary>
		public void Close(string name, GameObject obj) {
			if (obj == null || !frees.ContainsKey(name)) {
				return;
			}
			obj.SetActive(false);
			frees[name].Push(obj);
		}
	}
}
