using GameCode;
using GameCode.Common;
using UnityEngine;

namespace GameScript.Main.UI
{
    /// <summary>
    /// In-level energy alert; it is hidden 0.6 s after the close animation starts.
    /// </summary>
    public class GameUIEnergyAlert:MonoBehaviour
    {
        public Transform UIEnergyAlert;
        public Animator UIEnergyAlertAnim;

        public void OpenEnergyAlert()
        {
            UIEnergyAlert.gameObject.SetActive(true);
            UIEnergyAlertAnim.Play("LifeAlertOpen");
        }

        public void CloseEnergyAlert()
        {
            UIEnergyAlertAnim.Play("LifeAlertClose");
            GameTimer.OpenOnce(0.6f, () =>
            {
                UIEnergyAlert.gameObject.SetActive(false);
        
            });
        }
        
    }
}
