using GameCode;
using GameCode.Common;
using UnityEngine;

namespace GameScript.MainMenu.UI
{
    /// <summary>
    /// Energy alert that hides only after its close animation has played.
    /// </summary>
    public class MainMenuUIEnergyAlert:MonoBehaviour
    {
        public Transform Root;
        
        public Animator SelfAnim;

        public void OpenRoot()
        {
            Root.gameObject.SetActive(true);
            SelfAnim.Play("LifeAlertOpen");
        }

        public void CloseRoot()
        {
            SelfAnim.Play("LifeAlertClose");
            // 0.6 s is meant to cover the LifeAlertClose clip.
            GameTimer.OpenOnce(0.6f, () =>
            {
                Root.gameObject.SetActive(false);
            
            });
        }
        
    }
}
