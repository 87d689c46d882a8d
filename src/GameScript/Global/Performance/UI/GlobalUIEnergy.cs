/*
 * Stamina widget that shows the current GameData.Energy and a fill image for the regeneration
 * countdown. Callers change GameData first and then ask the widget to redraw.
 */
using GameScript.Main.Data;
using UnityEngine;
using UnityEngine.UI;

namespace GameScript.Global.Performance.UI
{
    public class GlobalUIEnergy : MonoBehaviour
    {
        public Transform Root;
        public Text      EnergyNum;
        public Image     EnergyImg;

        public OBJScale EnergyNumScale;

        public void OpenRoot()
        {
            Root.gameObject.SetActive(true);
            // The text is rewritten on every opening, so it matches GameData.Energy at the moment
            // the root appears.
            SetEnergy();
        }

        public void CloseRoot()
        {
            Root.gameObject.SetActive(false);
        }

        public void SetEnergy()
        {
            EnergyNum.text = GameData.Energy.ToString();
        }

        public void AddEnergy()
        {
            // Close followed by Open(0f) restarts the scale effect on each change. MinEnergy does
            // the same.
            EnergyNumScale.Close();
            EnergyNumScale.Open(0f);
            EnergyNum.text = GameData.Energy.ToString();
        }

        public void MinEnergy()
        {
            EnergyNumScale.Close();
            EnergyNumScale.Open(0f);
            EnergyNum.text = GameData.Energy.ToString();
        }

        public void EnergyImgFillAmount(int secondsLeft)
        {
            // 60 seconds left shows empty, 15 left shows 0.75, and 0 shows full; 0 is also what is
            // sent at full stamina.
            EnergyImg.fillAmount = (60 - secondsLeft) / 60.0f;
        }
    }
}
