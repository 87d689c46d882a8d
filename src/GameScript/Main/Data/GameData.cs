/*
 * Holds the game's shared state in static fields: move counts, score and target score, energy,
 * golden and blue key counts, level progress, audio switches and screen flags. Any caller reads
 * the values through getters and changes them only through setters. The setters for counters clamp
 * the new value and then raise a change event, so listeners always see the clamped value.
 * GameEventControl spends energy at each game start, resets score, moves and keys through
 * DataReset, and writes level progress into LevelMessages on a win. Each counter has separate
 * events for set, add and subtract.
 */
using UnityEngine;
using GameCode.Common;
using GameScript.Main.Data;
using GameScript.Loading.File;

namespace GameScript.Main.Data
{
	public static class GameData
	{
		#region 

		#region 步数数据变化
		/// <summary>
		/// Upper bound for AddCurrentMoveCount. SetCurrentMoveCount does not check it, and
		/// DataReset sets both values to 0 when a game starts.
		/// </summary>
		static int moveMaxCount = 0;
		public static int MoveMaxCount {
			get {
				return moveMaxCount;
			}
		}

		public static void SetMaxMoveCount (int count)
		{
			moveMaxCount = count;
			OnMoveMaxCountDataChangeCallBack ();
		}

		public static event GameAction OnMoveMaxCountDataChangeCallBack = GameEvent.CreateEvent ();
		#endregion

		#region 当前步数数据变化
		static int currentMoveCount = 0;
		public static int CurrentMoveCount {
			get {
				return currentMoveCount;
			}
		}

		/// <summary>
		/// Set, add and subtract each raise their own event, so a listener that must follow every
		/// change to the move count has to subscribe to all three.
		/// </summary>
		public static event GameAction OnAddCurrentMoveCountCallBack = GameEvent.CreateEvent ();
		public static event GameAction OnCurrentMoveDataChangeCallBack = GameEvent.CreateEvent ();
		public static event GameAction OnMinCurrentMoveCountCallBack = GameEvent.CreateEvent ();

		public static void SetCurrentMoveCount (int count)
		{
			currentMoveCount = count;
			OnCurrentMoveDataChangeCallBack ();
		}
		/// <summary>
		/// 增加步数
		/// </summary>
		/// <param name="count">Count.</param>
		public static void AddCurrentMoveCount (int count)
		{
			currentMoveCount += count;
			// For example, with a maximum of 20 and a current count of 18, adding 5 gives 23,
			// which is then clamped to 20.
			if (currentMoveCount > moveMaxCount) {
				currentMoveCount = moveMaxCount;	
			}
			OnAddCurrentMoveCountCallBack ();
		}
		/// <summary>
		/// 减去当前步数
		/// </summary>
		/// <param name="count">Count.</param>
		public static void MinCurrentMoveCount (int count)
		{
			currentMoveCount -= count;
			// For example, 3 minus 5 gives -2, which is stored as 0. GameEventControl subtracts
			// the moves of each successful control and treats a count of 0 or less as a loss.
			if (currentMoveCount <= 0) {
				currentMoveCount = 0;	
			}
			OnMinCurrentMoveCountCallBack ();
		}
		#endregion

		#region 积分数据变化
		/// <summary>
		/// GameEventControl declares a win once this value reaches MaxScore after a move.
		/// </summary>
		static int currentScore = 0;

		public static int CurrentScore {
			get {
				return currentScore;
			}
		}

		public static event GameAction OnAddScoreCallBack = GameEvent.CreateEvent ();
		/// <summary>
		/// 添加积分
		/// </summary>
		/// <param name="score">The score to add.</param>
		public static void AddScore (int score)
		{
			// There is no lower bound here, so a negative score can take the score below 0. SetScore
			// and MinScore floor at 0, but this method does not.
			currentScore = currentScore + score;
			if (currentScore > int.MaxValue) {
				currentScore = int.MaxValue;
			}
			OnAddScoreCallBack ();
		}
		public static event GameAction OnSetScoreCallBack = GameEvent.CreateEvent ();
		/// <summary>
		/// 设置积分
		/// </summary>
		public static void SetScore (int score)
		{
			currentScore = score;
			if (currentScore <= 0) {
				currentScore = 0;
			}
			OnSetScoreCallBack ();
		}

		public static event GameAction OnMinScoreCallBack = GameEvent.CreateEvent ();
		/// <summary>
		/// 减去积分
		/// </summary>
		public static void MinScore (int score)
		{
			// For example, a score of 10 minus 15 gives -5, which is stored as 0.
			currentScore = currentScore - score;
			if (currentScore <= 0) {
				currentScore = 0;
			}
			OnMinScoreCallBack ();
		}
		#endregion

		#region 最大积分数据变化
		/// <summary>
		/// Target score for the current level. Negative input is stored as 0.
		/// </summary>
		static int maxScore;
		public static int MaxScore {
			get {
				return maxScore;
			}
		}

		public static event GameAction OnSetMaxScoreCallBack = GameEvent.CreateEvent ();
		public static void SetMaxScore (int score)
		{
			maxScore = score;
			if (maxScore < 0) {
				maxScore = 0;
			}
			if (maxScore > int.MaxValue) {
				maxScore = int.MaxValue;
			}
			OnSetMaxScoreCallBack ();
		}
		#endregion

		#region 获取玩家最近一次通关的关卡等级
		/// <summary>
		/// Progress for each level, indexed by level number. GameWin writes to index SelectionLevel
		/// + 1, capped at 99, so the array must hold at least 100 entries before a win is handled.
		/// </summary>
		public static LevelMessage[] LevelMessages;

		static int selectionLevel;

		public static int SelectionLevel {
			get {
				return selectionLevel;
			}
		}

		public static void SetSelectionLevel (int level)
		{
			
			// Stores the level without a range check. GameNextLevel only passes values below 100
			// and goes back to the main menu otherwise.
			selectionLevel = level;
		}

		#endregion

		#region 能量值数据变化

		/// <summary>
		/// Energy starts at its maximum of 50. Each GameStart subtracts ConsumeEnergy, which is 5,
		/// and saves the remaining Energy right away.
		/// </summary>
		static int energy = 50;

		static int maxEnergy = 50;

		static int consumeEnergy = 5;

		public static int Energy {
			get {
				return energy;
			}
		}

		public static int MaxEnergy {
			get {
				return maxEnergy;
			}
		}

		public static int ConsumeEnergy {
			get {
				return consumeEnergy;
			}
		}

		public static event GameAction OnEnergyAddCallBack = GameEvent.CreateEvent ();
		/// <summary>
		/// 添加能量
		/// </summary>
		/// <param name="number">Energy.</param>
		public static void AddEnergy (int number)
		{
			energy = energy + number;
			// For example, 48 plus 5 gives 53, which is clamped to maxEnergy, 50.
			if (energy > maxEnergy) {
				energy = maxEnergy;
			}
			OnEnergyAddCallBack ();
		}

		public static event GameAction OnEnergyMinCallBack = GameEvent.CreateEvent ();
		/// <summary>
		/// 减去能量
		/// </summary>
		public static void MinEnergy (int number)
		{
			energy = energy - number;
			// Floors at 0. For example, 3 minus 5 is stored as 0.
			if (energy <= 0) {
				energy = 0;
			}
			OnEnergyMinCallBack ();
		}

		public static event GameAction OnEnergySetCallBack = GameEvent.CreateEvent ();
		/// <summary>
		/// 设置能量
		/// </summary>
		public static void SetEnergy (int number)
		{
			energy = number;
			// Clamps to the range 0 through maxEnergy. For example, 70 becomes 50 and -3 becomes
			// 0.
			if (energy < 0) {
				energy = 0;
			}
			if (energy > maxEnergy) {
				energy = maxEnergy;
			}
			OnEnergySetCallBack ();
		}

		#endregion

		#region 金钥数据更变
		/// <summary>
		/// MinGoldenKey and SetGoldenKey floor the count at 0. DataReset sets it to 0 at each game
		/// start.
		/// </summary>
		static int goldenKey = 0;
		/// <summary>
		/// 获取当前金钥数量
		/// </summary>
		public static int GoldenKey {
			get {
				return goldenKey;
			}
		}

		public static event GameAction OnGoldenKeyAddCallBack = GameEvent.CreateEvent ();
		/// <summary>
		/// 添加金钥
		/// </summary>
		/// <param name="number">Golden key.</param>
		public static void AddGoldenKey (int number)
		{
			goldenKey = goldenKey + number;
			if (goldenKey > int.MaxValue) {
				goldenKey = int.MaxValue;
			}
			OnGoldenKeyAddCallBack ();
		}

		public static event GameAction OnGoldenKeyMinCallBack = GameEvent.CreateEvent ();
		/// <summary>
		/// 减去金钥
		/// </summary>
		public static void MinGoldenKey (int number)
		{
			goldenKey = goldenKey - number;
			if (goldenKey < 0) {
				goldenKey = 0;
			}
			OnGoldenKeyMinCallBack ();
		}

		public static event GameAction OnGoldenKeySetCallBack = GameEvent.CreateEvent ();
		/// <summary>
		/// 设置金钥
		/// </summary>
		public static void SetGoldenKey (int number)
		{
			goldenKey = number;
			if (goldenKey < 0) {
				goldenKey = 0;
			}
			if (goldenKey > int.MaxValue) {
				goldenKey = int.MaxValue;
			}
			OnGoldenKeySetCallBack ();
		}
		#endregion

		#region 蓝钥数据更变
		/// <summary>
		/// Follows the same rules as goldenKey: subtract and set floor at 0, and DataReset zeroes
		/// it at each game start.
		/// </summary>
		static int blueKey = 0;
		/// <summary>
		/// 获取当前蓝钥数量
		/// </summary>
		public static int BlueKey {
			get {
				return blueKey;
			}
		}

		public static event GameAction OnBlueKeyAddCallBack = GameEvent.CreateEvent ();
		/// <summary>
		/// 添加蓝钥匙
		/// </summary>
		/// <param name="number">Blue key.</param>
		public static void AddBlueKey (int number)
		{
			blueKey = blueKey + number;
			if (blueKey > int.MaxValue) {
				blueKey = int.MaxValue;
			}
			OnBlueKeyAddCallBack ();
		}

		public static event GameAction OnBlueKeyMinCallBack = GameEvent.CreateEvent ();
		/// <summary>
		///  减去蓝钥匙
		/// </summary>
		public static void MinBlueKey (int number)
		{
			blueKey = blueKey - number;
			if (blueKey < 0) {
				blueKey = 0;
			}
			OnBlueKeyMinCallBack ();
		}

		public static event GameAction OnBlueKeySetCallBack = GameEvent.CreateEvent ();
		/// <summary>
		/// 设置蓝钥匙
		/// </summary>
		public static void SetBlueKey (int number)
		{
			blueKey = number;
			if (blueKey < 0) {
				blueKey = 0;
			}
			if (blueKey > int.MaxValue) {
				blueKey = int.MaxValue;
			}
			OnBlueKeySetCallBack ();
		}
		#endregion

		#region 退出游戏的时间
		static System.DateTime quitTime;

		public static System.DateTime QuitTime {
			get {
				return quitTime;
			}
		}

		public static void SetQuitDateTime (int year, int month, int day, int hour, int minute, int second)
		{
			// System.DateTime throws ArgumentOutOfRangeException for components outside the
			// calendar, such as a month of 13. When that happens, quitTime keeps its previous
			// value.
			quitTime = new System.DateTime (year, month, day, hour, minute, second); 
		}

		#endregion

		#region 游戏中最近一次获取体力的时间
		/// <summary>
		/// Stored as given. This method neither sets nor checks the unit of the value.
		/// </summary>
		static int getEnergyTime;

		public static int GetEnergyTime {
			get {
				return getEnergyTime;
			}
		}

		public static void SetGetEnergyTime (int time)
		{
			getEnergyTime = time; 
		}

		#endregion

		#region 目前所需要解锁的钥匙编号
		static int currentNeedOpenLockId = 0;

		public static int CurrentNeddOpenLockId {
			get {
				return currentNeedOpenLockId;
			}
		}

		public static void SetCurrentNeddOpenLockId (int id)
		{
			currentNeedOpenLockId = id;
		}

		#endregion

		#region 背景音乐开启状态
		/// <summary>
		/// 0 means background music is on and 1 means off. OPEN and MUTE below use the same
		/// encoding for other sounds.
		/// </summary>
		public const int ON = 0;
		public const int OFF = 1;

		static int bgmStatus = ON;

		public static int BGMStatus {
			get {
				return bgmStatus;
			}
		}

		public static void SetBGMStatus (int value)
		{
			// Stores any int without checking it against ON or OFF.
			bgmStatus = value;
		}
		#endregion

		#region 其它音效开启状态
		public const int OPEN = 0;
		public const int MUTE = 1;

		static int otherAudioStatus = OPEN;

		public static int OtherAudioStatus {
			get {
				return otherAudioStatus;
			}
		}

		public static void SetOtherAudioStatus (int value)
		{
			// Stores any int without checking it against OPEN or MUTE.
			otherAudioStatus = value;
		}
		#endregion

		#region 游戏当前页编号
		static int currentPageId;

		public static int CurrentPageId {
			get {
				return currentPageId;
			}
		}

		public static void SetCurrentPageId (int id)
		{
			currentPageId = id;
		}

		#endregion

		#region 游戏是否进行中

		static bool isGaming;

		public static bool IsGaming {
			get {
				return isGaming;
			}
		}

		public static void SetIsGaming (bool tirrger)
		{
			isGaming = tirrger;
		}

		#endregion

		#region 是否有弹窗已打开
		/// <summary>
		/// When GameStart's two-second delayed callback runs, it turns on player input only while
		/// this flag is false.
		/// </summary>
		static bool isOpenAlert;
		public static bool IsOpenAlert {
			get {
				return isOpenAlert;
			}
		}

		public static void SetOpenAlert (bool trriger)
		{
			isOpenAlert = trriger;
		}
		#endregion

		#region 是否实时播放解锁声音
		static bool isOpenSelectionOpenLockAudio;
		public static bool IsOpenSelectionOpenLockAudio {
			get {
				return isOpenSelectionOpenLockAudio;
			}
		}

		public static void SetOpenSelectionOpenLockAudio (bool trriger)
		{
			isOpenSelectionOpenLockAudio = trriger;
		}
		#endregion

		#region 游戏关卡的各项信息
		/// <summary>
		/// Per-level entry in LevelMessages. On a win, GameWin sets Status to 1 and Star to 0 on
		/// the following level, then saves through LoadingFileLevel.
		/// </summary>
		public class LevelMessage
		{
			/// <summary>
			/// 星星数
			/// </summary>
			public int Star;
			/// <summary>
			/// 关卡状态
			/// </summary>
			public int Status;
		}
		#endregion

		#endregion
	}

}
