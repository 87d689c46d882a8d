/*
 * Main menu version of the energy alert: it opens with an animation and hides its root 0.6 after
 * the close animation starts.
 */
using GameCode;
using GameCode.Common;
using UnityEngine;

namespace GameScript.MainMenu.UI
{
    public class MainMenuUIEnergyAlert:MonoBehaviour
    {
        public Transform Root;
        
        public Animator SelfAnim;

        private GameTimer closeTimer;

        public void OpenRoot()
        {
            // A close still waiting would hide the alert reopened here.
            if (closeTimer != null) closeTimer.Stop();
            Root.gameObject.SetActive(true);
            SelfAnim.Play("LifeAlertOpen");
        }

        public void CloseRoot()
        {
            SelfAnim.Play("LifeAlertClose");
            // Stored so OpenRoot can stop it; the wait gives the close animation time before the
            // root is deactivated.
            closeTimer = GameTimer.OpenOnce(0.6f, () =>
            {
                Root.gameObject.SetActive(false);
            
            });
        }
        
    }
}
