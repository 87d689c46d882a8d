/*
 * Shows and hides the in-level energy alert with open and close animations, and deactivates the
 * object only after the close animation has had time to play.
 */
using GameCode;
using GameCode.Common;
using UnityEngine;

namespace GameScript.Main.UI
{
    public class GameUIEnergyAlert:MonoBehaviour
    {
        public Transform UIEnergyAlert;
        public Animator UIEnergyAlertAnim;

        private GameTimer closeTimer;

        public void OpenEnergyAlert()
        {
            // A close still waiting would hide the alert reopened here.
            if (closeTimer != null) closeTimer.Stop();
            UIEnergyAlert.gameObject.SetActive(true);
            UIEnergyAlertAnim.Play("LifeAlertOpen");
        }

        public void CloseEnergyAlert()
        {
            UIEnergyAlertAnim.Play("LifeAlertClose");
            // Stored so OpenEnergyAlert can stop it; the 0.6 wait lets the close animation run
            // before the object is deactivated.
            closeTimer = GameTimer.OpenOnce(0.6f, () =>
            {
                UIEnergyAlert.gameObject.SetActive(false);
        
            });
        }
        
    }
}
