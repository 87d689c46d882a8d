/*
 * Runs the win and lose screens as chains of GameTimer delays. Both open methods turn off
 * PlayerControl input, and both close methods turn it back on. Winning shows the background, then
 * after 0.5 plays the alert and shows the win panel and level. After a further 0.25 it asks
 * GlobalLogic.OnGetEnergy to call OpenEnergy, which reveals the energy object and, in two further
 * 0.3 steps, starts its movement, shows the button and plays the button animation and sound.
 * Losing shows the background and, after 0.5, plays the alert and shows the lose panel.
 */
using GameCode;
using GameCode.Common;
using GameScript.Global;
using GameScript.Global.Logic;
using GameScript.Main.Data;
using GameScript.Main.Map;
using GameScript.Main.Player;
using UnityEngine;
using UnityEngine.UI;

namespace GameScript.Main.UI
{
    public class GameUIWinOrLose : MonoBehaviour
    {
        public Transform Bg;

        public Transform Win;
        public Transform Lose;
        public Transform Energy;
        public Transform Btn;

        public Animator WinAnim;
        public Animator LoseAnim;
        public Animator BgAnim;
        public Animator BtnAnim;

        public Text CurrentLevelText;

        public OBJMove EnergyObjMove;

        public void OpenWin()
        {
            // Only the win path replaces the ESC handler with GlobalESCController.NULL, and
            // neither close method sets it back.
            GameMonoSingleton<GlobalESCController>.Instance.SetOnEscControl(GlobalESCController.NULL);
            GameMonoSingleton<PlayerControl>.Instance.SetCanInput(false);
            // Hidden until OpenEnergy shows it again, on every win.
            Btn.gameObject.SetActive(false);
            Bg.gameObject.SetActive(true);
            BgAnim.Play("WinOrLoseBg");
            // The energy object is put back at its parent's origin before it is shown again.
            Energy.GetComponent<RectTransform>().localPosition = Vector3.zero;

            GameTimer.OpenOnce(0.5f, () => {
                GameMonoSingleton<GlobalLogic>.Instance.OnPlayAudio(AudioConst.ALERT);
                Win.gameObject.SetActive(true);
                WinAnim.Play("UIWin");
                // Shown as a three-digit, one-based number: SelectionLevel 4 shows 005.
                CurrentLevelText.text = (GameData.SelectionLevel + 1).ToString("000");

                GameTimer.OpenOnce(0.25f, () => {
                    // OpenEnergy is handed over as a callback, so the rest of the win sequence
                    // runs only when GlobalLogic invokes it.
                    GameMonoSingleton<GlobalLogic>.Instance.OnGetEnergy(OpenEnergy);
                });
            });
        }

        public void OpenEnergy()
        {
            Energy.gameObject.SetActive(true);
            GameTimer.OpenOnce(0.3f, () => {
                EnergyObjMove.Open(0);
                Btn.gameObject.SetActive(true);
                GameTimer.OpenOnce(0.3f, () => {
                    BtnAnim.Play("Empty");
                    BtnAnim.Play("GetEnergyBtn");
                    GameMonoSingleton<GlobalLogic>.Instance.OnPlayAudio(AudioConst.GET_ENERGY);
                });
            });
        }

        public void CloseWin()
        {
            GameMonoSingleton<PlayerControl>.Instance.SetCanInput(true);
            BgAnim.Play("Empty");
            Bg.gameObject.SetActive(false);
            WinAnim.Play("Empty");
            Win.gameObject.SetActive(false);
            // Btn is left active here; the next OpenWin hides it.
            Energy.gameObject.SetActive(false);
        }

        public void OpenLose()
        {
            // Unlike OpenWin, the ESC handler is left unchanged.
            GameMonoSingleton<PlayerControl>.Instance.SetCanInput(false);
            Bg.gameObject.SetActive(true);
            BgAnim.Play("WinOrLoseBg");
            GameTimer.OpenOnce(0.5f, () => {
                GameMonoSingleton<GlobalLogic>.Instance.OnPlayAudio(AudioConst.ALERT);
                Lose.gameObject.SetActive(true);
                LoseAnim.Play("UILose");
            });
        }

        public void CloseLose()
        {
            GameMonoSingleton<PlayerControl>.Instance.SetCanInput(true);
            BgAnim.Play("Empty");
            Bg.gameObject.SetActive(false);
            LoseAnim.Play("Empty");
            Lose.gameObject.SetActive(false);
        }
    }
}
