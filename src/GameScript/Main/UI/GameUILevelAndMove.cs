/*
 * Shows the level number and the move counter, kept current by GameData's static move events. A
 * set or an added move rewrites both labels at once. A spent move restarts the move animation and
 * updates the labels after a short delay.
 */
using GameCode;
using GameCode.Common;
using GameScript.Main.Data;
using UnityEngine;
using UnityEngine.UI;

namespace GameScript.Main.UI
{
    public class GameUILevelAndMove : MonoBehaviour
    {
        public Transform Root;

        public Text MoveLabel;
        public Text MoveAnimLabel;
        public Text LevelLabel;

        public Animator MoveAnim;

        /// <summary>
        /// GameData's events are static, so OnDestroy has to unsubscribe to stop them calling into
        /// this destroyed component.
        /// </summary>
        private void Awake()
        {
            GameData.OnCurrentMoveDataChangeCallBack += OnSetMoveCount;
            GameData.OnAddCurrentMoveCountCallBack += OnAddMoveCount;
            GameData.OnMinCurrentMoveCountCallBack += OnMinMoveCount;
        }

        private void OnDestroy()
        {
            GameData.OnCurrentMoveDataChangeCallBack -= OnSetMoveCount;
            GameData.OnAddCurrentMoveCountCallBack -= OnAddMoveCount;
            GameData.OnMinCurrentMoveCountCallBack -= OnMinMoveCount;
        }

        public void Open()
        {
            Root.gameObject.SetActive(true);
            // SelectionLevel is shown plus one, so index 0 reads as level 1.
            LevelLabel.text = (GameData.SelectionLevel+1).ToString();
        }

        public void Close()
        {
            Root.gameObject.SetActive(false);
        }

        void OnSetMoveCount()
        {
            MoveLabel.text = GameData.CurrentMoveCount.ToString();
            MoveAnimLabel.text = GameData.CurrentMoveCount.ToString();
        } 
                 
        void OnAddMoveCount()
        {
            MoveLabel.text = GameData.CurrentMoveCount.ToString();
            MoveAnimLabel.text = GameData.CurrentMoveCount.ToString();
        }

        void OnMinMoveCount()
        {
            // Playing "MoveAnim" from normalized time 0 restarts it even if it was already playing
            // from a previous move.
            MoveAnim.Play("Empty");
            MoveAnim.Play("MoveAnim", 0, 0f);
            // The labels change 0.2 into the restarted animation rather than at once, unlike the
            // set and add handlers.
            GameTimer.OpenOnce(0.2f, () => {
                MoveLabel.text = GameData.CurrentMoveCount.ToString();
                MoveAnimLabel.text = GameData.CurrentMoveCount.ToString();
            }); 
        }
    }
}
