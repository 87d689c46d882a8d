namespace GameCode.Common {
	/// <summary>
	/// 0 参数 
	/// </summary>
	public struct GameEvent {
		/// <summary>
		/// 创建无返回值 无参数 的事件
		/// </summary>
		/// <returns></returns>
		public static GameAction CreateEvent() {
			// Empty default so events can be invoked without null checks. Each call returns a new
			// delegate.
			return (() => { });
		}
		/// <summary>
		/// 创建有返回值 无参数 的事件
		/// </summary>
		/// <returns></returns>
		public static GameActionR CreateEventR() {
			// The returning variants give the string "none". A caller cannot tell this default
			// from a handler that also returns "none".
			return new GameActionR(Return);
		}
		/// <summary>
		/// 空返回值
		/// </summary>
		/// <returns></returns>
		private static object Return() {
			return "none";
		}
	}

	/// <summary>
	/// 1 参数
	/// </summary>
	/// <typeparam name="T1"></typeparam>
	public struct GameEvent<T1> {
		/// <summary>
		/// 创建无返回值 有参数 的事件
		/// </summary>
		/// <returns></returns>
		public static GameAction<T1> CreateEvent() {
			// Same pattern for one argument. The parameter is ignored.
			return ((T1 t) => { });
		}
		/// <summary>
		/// 创建有返回值 有参数 的事件
		/// </summary>
		/// <returns></returns>
		public static GameActionR<T1> CreateEventR() {
			return new GameActionR<T1>(Return);
		}
		/// <summary>
		/// 空返回值
		/// </summary>
		/// <returns></returns>
		private static object Return(T1 t1) {
			return "none";
		}
	}

	/// <summary>
	/// 2 参数
	/// </summary>
	/// <typeparam name="T1"></typeparam>
	/// <typeparam name="T2"></typeparam>
	public struct GameEvent<T1, T2> {
		/// <summary>
		/// 创建无返回值 有参数 的事件
		/// </summary>
		/// <returns></returns>
		public static GameAction<T1, T2> CreateEvent() {
			// Same pattern for two arguments. The arity-three and arity-four versions below follow
			// it too.
			return ((T1 t1, T2 t2) => { });
		}
		/// <summary>
		/// 创建有返回值 有参数 的事件
		/// </summary>
		/// <returns></returns>
		public static GameActionR<T1, T2> CreateEventR() {
			return new GameActionR<T1, T2>(Return);
		}
		/// <summary>
		/// 空返回值
		/// </summary>
		/// <returns></returns>
		private static object Return(T1 t1, T2 t2) {
			return "none";
		}
	}

	/// <summary>
	/// 3 参数
	/// </summary>
	/// <typeparam name="T1"></typeparam>
	/// <typeparam name="T2"></typeparam>
	/// <typeparam name="T3"></typeparam>
	public struct GameEvent<T1, T2, T3> {
		/// <summary>
		/// 创建无返回值 有参数 的事件
		/// </summary>
		/// <returns></returns>
		public static GameAction<T1, T2, T3> CreateEvent() {
			return ((T1 t1, T2 t2, T3 t3) => { });
		}
		/// <summary>
		/// 创建有返回值 有参数 的事件
		/// </summary>
		/// <returns></returns>
		public static GameActionR<T1, T2, T3> CreateEventR() {
			return new GameActionR<T1, T2, T3>(Return);
		}
		/// <summary>
		/// 空返回值
		/// </summary>
		/// <returns></returns>
		private static object Return(T1 t1, T2 t2, T3 t3) {
			return "none";
		}
	}

	/// <summary>
	/// 4 参数
	/// </summary>
	/// <typeparam name="T1"></typeparam>
	/// <typeparam name="T2"></typeparam>
	/// <typeparam name="T3"></typeparam>
	/// <typeparam name="T4"></typeparam>
	public struct GameEvent<T1, T2, T3, T4> {
		/// <summary>
		/// 创建无返回值 有参数 的事件
		/// </summary>
		/// <returns></returns>
		public static GameAction<T1, T2, T3, T4> CreateEvent() {
			return ((T1 t1, T2 t2, T3 t3, T4 t4) => { });
		}
		/// <summary>
		/// 创建有返回值 有参数 的事件
		/// </summary>
		/// <returns></returns>
		public static GameActionR<T1, T2, T3, T4> CreateEventR() {
			return new GameActionR<T1, T2, T3, T4>(Return);
		}
		/// <summary>
		/// 空返回值
		/// </summary>
		/// <returns></returns>
		private static object Return(T1 t1, T2 t2, T3 t3, T4 t4) {
			return "none";
		}
	}
}
