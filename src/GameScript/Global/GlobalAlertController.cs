/*
 * Drives one shared popup. OnOpenAlert blocks input for the current scene, shows Root with its
 * open animation, sets the back-key mode and picks which child panel to show. For three of the
 * indexes it also keeps the passed action for the matching confirm button. Most close paths play
 * the close animation and use a 0.25 s GameTimer before hiding Root and giving input back, while
 * YesToMainMenu and OnCloseAlertLoadScene hide it at once. Update copies Root's active state into
 * GameData's open-alert flag.
 */
using GameCode.Common;
using GameScript.Main.Data;
using GameScript.Global;
using UnityEngine;
using GameCode;
using GameScript.Global.Logic;
using GameCode.Scene;
using GameScript.Main.Player;
using GameScript.MainMenu;

namespace GameScript.Global{
    public class GlobalAlertController : GameMonoSingleton<GlobalAlertController>
    {

        /// <summary>
        /// In this class it is assigned only when MAIN_MENU_ENERGY_ALERT opens, and ButtonToLevel
        /// calls whatever it holds at that moment.
        /// </summary>
        public GameAction OnButtonToLevel;

        public GameAction OnButtonToNextLevel;

        /// <summary>
        /// Assigned when QUIT_LEVEL_ALERT opens; YesToMainMenu calls it before hiding the popup.
        /// </summary>
        public GameAction OnButtonToMainMenu;

        public Animator SelfAnim;

        public Transform Root;

        /// <summary>
        /// Child i is the panel for alert index i, so this array must follow the order of the
        /// constants below.
        /// </summary>
        public Transform[] AlertTransforms;

        public const int ENOUGH_ENERGY_ALERT=0;

        public const int PLAY_VIDEO_ALERT=1;

        public const int MAIN_MENU_ENERGY_ALERT=2;

        public const int MAIN_ENERGY_ALERT=3;

        public const int QUIT_ALERT=4;

        public const int QUIT_LEVEL_ALERT=5;

        public void OnOpenAlert(int alertIndex,GameAction gameAction){
            GlobalLogic.Instance.OnPlayAudio(AudioConst.ALERT);
            // Every scene other than MAIN_GAME_SCENE takes the else branch, so
            // MainMenuPlayerController.Instance must exist there.
            if (GameSceneManager.Current==ScenseConst.MAIN_GAME_SCENE)
            {
                PlayerControl.Instance.SetCanInput(false);
            }else{
                MainMenuPlayerController.Instance.SetIsCanInput(false);
            }
            
            Root.gameObject.SetActive(true);

            SelfAnim.Play("PlayVideoOpen");


            // Only the MAIN_MENU_ENERGY_ALERT, MAIN_ENERGY_ALERT and QUIT_LEVEL_ALERT cases keep
            // gameAction, so the others accept null. An index outside 0 to 5 matches no case and
            // leaves the back-key mode unchanged.
            switch (alertIndex)
            {
                case ENOUGH_ENERGY_ALERT:
                    GlobalLogic.Instance.OnPlayAudio(AudioConst.BUTTON);
                    // ALERT_CONTROL equals GlobalESCController.CLOSE_ALERT, the code shared by the
                    // first four alerts.
                    GlobalESCController.Instance.SetOnEscControl(ESCControlType.ALERT_CONTROL);
                break;
                case PLAY_VIDEO_ALERT:
                    GlobalLogic.Instance.OnPlayAudio(AudioConst.BUTTON);
                    GlobalESCController.Instance.SetOnEscControl(ESCControlType.ALERT_CONTROL);
                break;
                case MAIN_MENU_ENERGY_ALERT:
                    OnButtonToLevel= gameAction;
                    GlobalESCController.Instance.SetOnEscControl(ESCControlType.ALERT_CONTROL);
                    break;
                case MAIN_ENERGY_ALERT:
                    OnButtonToNextLevel=gameAction;
                    GlobalLogic.Instance.OnPlayAudio(AudioConst.BUTTON);
                    GlobalESCController.Instance.SetOnEscControl(ESCControlType.ALERT_CONTROL);
                    break;
                case QUIT_ALERT:
                    GlobalLogic.Instance.OnPlayAudio(AudioConst.BUTTON);
                    GlobalESCController.Instance.SetOnEscControl(ESCControlType.CLOSE_ALERT_CONTROL);
                    break;
                case QUIT_LEVEL_ALERT:
                    OnButtonToMainMenu=gameAction;
                    GlobalLogic.Instance.OnPlayAudio(AudioConst.BUTTON);
                    GlobalESCController.Instance.SetOnEscControl(ESCControlType.QUIT_LEVEL_ALERT_CONTROL);
                    break;

            }

            // Runs for any index. For example, index 9 with six children turns them all off,
            // leaving Root shown but empty.
            OnChooseAlert(alertIndex);
            
            

        }

        /// <summary>
        /// Enables only the child whose position equals value. For example, value 4 enables
        /// AlertTransforms[4] and disables every other child.
        /// </summary>
        private void OnChooseAlert(int value){
            for (int i = 0; i < AlertTransforms.Length; i++)
            {
                if (i==value)
                {
                    AlertTransforms[i].gameObject.SetActive(true);
                }else{
                    AlertTransforms[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Root stays active for 0.25 s while PlayVideoClose plays, so the open-alert flag stays
        /// set until then. In a scene that is neither the menu nor the game, neither branch runs
        /// and input stays blocked.
        /// </summary>
        public void OnCloseAlert(){
            
            GlobalLogic.Instance.OnPlayAudio(AudioConst.BUTTON);

            SelfAnim.Play("PlayVideoClose");

            GameTimer.OpenOnce(0.25f,()=>{
                Root.gameObject.SetActive(false);
                if (GameSceneManager.Current==ScenseConst.MAIN_MENU_SCENE)
                {
                    GlobalESCController.Instance.SetOnEscControl(ESCControlType.MAIN_MENU_CONTROL);
                    MainMenuPlayerController.Instance.SetIsCanInput(true);
                }else if (GameSceneManager.Current==ScenseConst.MAIN_GAME_SCENE)
                {
                    // In the game scene, the back key reopens the quit-level popup through
                    // GameEventControl.BackToMainMenuAlert, which hands it the way back to the menu.
                    GlobalESCController.Instance.SetOnEscControl(ESCControlType.CONTROL_USE_UPDATE);
                    PlayerControl.Instance.SetCanInput(true);
                }
            });
            
        }

        /// <summary>
        /// Starts the async load and sets GAME_CONTROL at once. The scene check right after
        /// re-enables input only while Current still reports MAIN_GAME_SCENE. Root is not hidden
        /// here.
        /// </summary>
        public void ChangeScene(){
            GameSceneManager.LoadAsync(GameConst.SCENE_MAIN,GameConst.SCENE_MAIN_MENU);
            GlobalESCController.Instance.SetOnEscControl(ESCControlType.GAME_CONTROL);
            if (GameSceneManager.Current==ScenseConst.MAIN_GAME_SCENE)
            {
                PlayerControl.Instance.SetCanInput(true);
            }  
        }

        /// <summary>
        /// Plays no button sound itself, because No does that. After the delay it sets GAME_CONTROL
        /// whatever the scene.
        /// </summary>
        public void OnCloseQuitAppAlert(){

            SelfAnim.Play("PlayVideoClose");

            GameTimer.OpenOnce(0.25f,()=>{
                GlobalESCController.Instance.SetOnEscControl(ESCControlType.GAME_CONTROL);
                Root.gameObject.SetActive(false);
                if (GameSceneManager.Current==ScenseConst.MAIN_GAME_SCENE)
                {
                    PlayerControl.Instance.SetCanInput(true);
                    
                }else if (GameSceneManager.Current==ScenseConst.MAIN_MENU_SCENE)
                {
                    MainMenuPlayerController.Instance.SetIsCanInput(true);
                }
                
            });
            
            

        }

        /// <summary>
        /// Hides Root at once, with no close animation or timer, and leaves the back-key mode as it
        /// is; only the game scene gets input back.
        /// </summary>
        public void OnCloseAlertLoadScene(){
            
            Root.gameObject.SetActive(false);
            
            if (GameSceneManager.Current==ScenseConst.MAIN_GAME_SCENE)
            {
                PlayerControl.Instance.SetCanInput(true);
            }  
            
        }

        /// <summary>
        /// Needs an earlier OnOpenAlert(MAIN_MENU_ENERGY_ALERT, action) with a non-null action,
        /// because the delegate is called directly.
        /// </summary>
        public void ButtonToLevel(){
            OnButtonToLevel();
        }

        public void ButtonToNextLevel(){
            OnButtonToNextLevel();
        }

        /// <summary>
        /// Application.Quit has no effect in the Unity editor.
        /// </summary>
        public void Yes(){
            GlobalLogic.Instance.OnPlayAudio(AudioConst.BUTTON);
            
            Application.Quit();
        }

        /// <summary>
        /// The stored action runs first, then Root is hidden in the same call with no close
        /// animation.
        /// </summary>
        public void YesToMainMenu(){
            GlobalLogic.Instance.OnPlayAudio(AudioConst.BUTTON);
            OnButtonToMainMenu();
            OnCloseAlertLoadScene();
        }

        public void No(){
            GlobalLogic.Instance.OnPlayAudio(AudioConst.BUTTON);
            OnCloseQuitAppAlert();
            // Sets GAME_CONTROL right away; OnCloseQuitAppAlert sets it again only after its 0.25
            // s timer.
            GlobalESCController.Instance.SetOnEscControl(ESCControlType.GAME_CONTROL);
        }
        /// <summary>
        /// After the delay this sets CONTROL_USE_UPDATE, which is
        /// GlobalESCController.BACK_MAIN_MENU, rather than GAME_CONTROL.
        /// </summary>
        public void NoQuitLevel(){
            GlobalLogic.Instance.OnPlayAudio(AudioConst.BUTTON);

            SelfAnim.Play("PlayVideoClose");

            GameTimer.OpenOnce(0.25f,()=>{

                GlobalESCController.Instance.SetOnEscControl(ESCControlType.CONTROL_USE_UPDATE);
                Root.gameObject.SetActive(false);
                
                if (GameSceneManager.Current==ScenseConst.MAIN_GAME_SCENE)
                {
                    PlayerControl.Instance.SetCanInput(true);
                }
                
            });
            
        }

        public void OnOpenQuitAlert(){
            OnOpenAlert(QUIT_ALERT,null);
        }

        /// <summary>
        /// GameData is written only when its flag differs from Root.activeSelf, so SetOpenAlert
        /// runs once per change. The flag can trail Root by up to one frame.
        /// </summary>
        private void Update(){
            if (Root.gameObject.activeSelf)
            {
                if (!GameData.IsOpenAlert)
                {
                    GameData.SetOpenAlert(true);
                }
            }else{
                if (GameData.IsOpenAlert)
                {
                    GameData.SetOpenAlert(false);
                }
            }
            
        }

    }

}
