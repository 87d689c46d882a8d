using UnityEngine;
using GameCode.Common;
using GameScript.Main.Data;
using GameScript.Main.Player;
using GameScript.Main.Map;
using GameScript.Global;
using GameCode.Scene;
using GameCode.FingerInput;
using GameScript.Loading.File;
using GameScript.Global.Logic;
using GameScript.Main.Config;

namespace GameScript.Main.GameEventControl
{
	public class GameEventControl:GameMonoSingleton<GameEventControl>
	{
		#region 系统数据
		/// <summary>
		/// Size of the timer pool created in Awake; each index constant below must stay under this
		/// count.
		/// </summary>
		private const int TIMER_LENGHT = 3;
		private const int LOSE_BACK_DELAY_TIMER = 0;
		private const int WIN_NEXT_DELAY_TIMER = 1;
		private const int GAME_START_DELAY_TIMER = 2;
		#endregion

		#region 系统事件
		/// <summary>
		/// 游戏开始
		/// </summary>
		public event GameAction OnGameStartCallBack = GameEvent.CreateEvent ();//游戏开始事件
		/// <summary>
		/// 游戏暂停
		/// </summary>
		public event GameAction OnGamePauseCallBack = GameEvent.CreateEvent ();//游戏暂停事件
		/// <summary>
		/// 游戏胜利
		/// </summary>
		public event GameAction OnGameWinCallBack = GameEvent.CreateEvent ();//游戏胜利事件
		/// <summary>
		/// 游戏失败
		/// </summary>
		public event GameAction OnGameLoseCallBack = GameEvent.CreateEvent ();//游戏失败事件
		/// <summary>
		/// ready go动画播放结束
		/// </summary>
		public event GameAction OnGameReadyGoOverCallBack = GameEvent.CreateEvent ();//ready go结束事件
		#endregion

		#region 功能方法
		void Awake ()
		{
			//挂载监听事件
			PlayerControl.Instance.OnControlSccueedCallBack += OnControlSccueed;
			//初始化轮询器
			CreateTimer (TIMER_LENGHT);
			//初始化全局ESC监听
			GlobalESCController.Instance.SetOnEscControl (GlobalESCController.BACK_MAIN_MENU);
		}

		void OnDestroy ()
		{
			if (PlayerControl.Instance != null) {
				//卸载监听事件
				PlayerControl.Instance.OnControlSccueedCallBack -= OnControlSccueed;
			}
		}

		void Start ()
		{
			//初始化方块
			GameStart ();
		}

		void Update ()
		{
			TimerUpdate ();
		}
		#endregion

		#region  系统方法
		/// <summary>
		/// 开始游戏
		/// </summary>
		public void GameStart ()
		{
			//扣除游戏能量
			// Energy is spent and saved before the map is built, so it is already gone even if
			// setup fails later.
			GlobalLogic.Instance.OnMinEnergyNum (GameData.ConsumeEnergy);
			//保存能量
			PlayerEnergyFile.Instance.Save (GameData.Energy);
			//构建地图
			GridManager.Instance.BuildMap ();
			//重置游戏信息
			DataReset ();
			//根据关卡配置对应的方格
			LevelConfig.BuildGridConfig (GameData.SelectionLevel);
			// Input opens only after the 2-second ready delay. If an alert is open at that moment,
			// input stays off, but grid movement is still enabled and the ready-go event still
			// fires.
			OpenTimerOnce (GAME_START_DELAY_TIMER, 2.0f, () => {
				//如果没有显示钥匙动画，开始游戏
				if (!GameData.IsOpenAlert) {
					PlayerControl.Instance.SetCanInput (true);
				}
				GridManager.Instance.SetGridMoveTrigger (true);
				OnGameReadyGoOverCallBack ();
			});
			//抛出游戏开始事件
			OnGameStartCallBack ();
		}

		/// <summary>
		/// 游戏暂停
		/// </summary>
		public void GamePause ()
		{
			OnGamePauseCallBack ();
		}

		/// <summary>
		/// 游戏胜利
		/// </summary>
		public void GameWin ()
		{
			//background sound
			GlobalLogic.Instance.OnPlayAudio (AudioConst.WIN, 0);
			//停止用户移动事件
			PlayerControl.Instance.SetCanInput (false);
			//设置当前关卡为已通关状态
			int nextLevel = GameData.SelectionLevel + 1;
			if (nextLevel >= 100) {
				nextLevel = 99;
			}
			GameData.LevelMessages [nextLevel].Star = 0;
			GameData.LevelMessages [nextLevel].Status = 1;
			// Progress is persisted right away, so the unlock survives even if the player quits
			// before pressing next.
			LoadingFileLevel.Instance.Save ();

			//游戏胜利
			OnGameWinCallBack ();
		}

		/// <summary>
		/// 游戏失败
		/// </summary>
		public void GameLose ()
		{
			//background sound
			GlobalLogic.Instance.OnPlayAudio (AudioConst.GAME_OVER, 0);

			//停止用户移动事件
			PlayerControl.Instance.SetCanInput (false);

			//抛出失败事件
			OnGameLoseCallBack ();

			GlobalESCController.Instance.SetOnEscControl (GlobalESCController.CHANGE_SCENE);
		}

		/// <summary>
		/// 积分变化事件
		/// </summary>
		void OnControlSccueed (GridManager.GridChild grid, GameFingerInput.Finger finger, int moveCount)
		{
			// Win is checked before loss. A move that reaches MaxScore and also uses the last move
			// counts as a win.
			GameData.MinCurrentMoveCount (moveCount);
			//如果积分=满积分,游戏结束
			if (GameData.CurrentScore >= GameData.MaxScore) {
				GameWin ();
				return;
			}
			//如果生命数=0 游戏失败
			if (GameData.CurrentMoveCount <= 0) {
				GameLose ();
			}
		}

		/// <summary>
		/// 增加积分
		/// </summary>
		public void AddScore (int score)
		{
			GameData.AddScore (score);
		}

		/// <summary>
		/// 空白时回复生命
		/// </summary>
		public void OpenLifeAlert ()
		{
			GlobalAlertController.Instance.OnOpenAlert (GlobalAlertController.MAIN_ENERGY_ALERT, ResetGame);
		}

		/// <summary>
		/// 重新开始
		/// </summary>
		public void ResetGame ()
		{
			// Energy is checked before the alert closes. When there is too little energy the alert
			// stays open and only the sound and notice play.
			if (GlobalLogic.Instance.isCanStartGame (5)) {
				GlobalAlertController.Instance.OnCloseAlertLoadScene ();
				GameSceneManager.Load (GameConst.SCENE_MAIN, GameConst.SCENE_MAIN);
			} else {
				GlobalLogic.Instance.OnPlayAudio (AudioConst.BUTTON, 0);
				GlobalLogic.Instance.NoEnoughEnergy ();
			}
		}

		/// <summary>
		/// 播放视频
		/// </summary>
		public void PlayVideo()
		{
			GlobalLogic.Instance.PlayVideo ();
		}

		/// <summary>
		/// 回到主城提示界面
		/// </summary>
		public void BackToMainMenuAlert ()
		{
			GlobalAlertController.Instance.OnOpenAlert (GlobalAlertController.QUIT_LEVEL_ALERT, BackToMainMenu);
		}

		/// <summary>
		/// 返回主城
		/// </summary>
		public void BackToMainMenu ()
		{
			GameSceneManager.Load (GameConst.SCENE_MAIN, GameConst.SCENE_MAIN_MENU);
		}

		/// <summary>
		/// 游戏进入下一关
		/// </summary>
		public void GameNextLevel ()
		{
			//停止用户移动事件
			PlayerControl.Instance.SetCanInput (false);

			// Past the last level (100 or more) the player goes back to the main menu instead of
			// loading a new level.
			int nextLevel = GameData.SelectionLevel + 1;
			if (nextLevel >= 100) {
				BackToMainMenu ();
			} else {
				GameData.SetSelectionLevel (nextLevel);
				GameSceneManager.Load (GameConst.SCENE_MAIN, GameConst.SCENE_MAIN);
			}
			// The ad request runs on both branches, after the scene load is requested.
			TG.TGInterface.Instance.ShowStaticPictureAD();
		}
		#endregion

		#region 系统数据存储

		/// <summary>
		/// all data reset
		/// </summary>
		void DataReset ()
		{
			GameData.SetScore (0);
			GameData.SetMaxScore (0);

			GameData.SetCurrentMoveCount (0);
			GameData.SetMaxMoveCount (0);
			GameData.SetGoldenKey (0);
			GameData.SetBlueKey (0);
		}
		#endregion
	}

}
