/*
 * Shows how many golden and blue keys the player holds. Awake subscribes to six static GameData
 * key events, and each of them just refreshes both labels from GameData. OnDestroy removes them so
 * the static events stop calling a destroyed component. OpenKey runs when GameUI's ready banner
 * closes; it scans the whole map once to decide which key rows are visible and where they sit.
 */
using GameCode.Common;
using GameScript.Main.Data;
using GameScript.Main.Map;
using UnityEngine;
using UnityEngine.UI;

namespace GameScript.Main.UI
{
    public class GameUIKeyNumber:MonoBehaviour
    {
        public Transform GoldenKeyRoot;
        public Transform BlueKeyRoot;
        
        public Text GoldenKeyNumberLabel;
        public Text BlueKeyNumberLabel;


        private void Awake()
        {
            GameData.OnGoldenKeyMinCallBack += OnGoldenKeyMin;
            GameData.OnGoldenKeyAddCallBack += OnGoldenKeyAdd;
            GameData.OnGoldenKeySetCallBack += OnGoldenKeySet;
            GameData.OnBlueKeySetCallBack += OnBlueKeySet;
            GameData.OnBlueKeyAddCallBack += OnBlueKeyAdd;
            GameData.OnBlueKeyMinCallBack += OnBlueKeyMin;
        }

        private void OnDestroy()
        {
            GameData.OnGoldenKeyMinCallBack -= OnGoldenKeyMin;
            GameData.OnGoldenKeyAddCallBack -= OnGoldenKeyAdd;
            GameData.OnGoldenKeySetCallBack -= OnGoldenKeySet;
            GameData.OnBlueKeySetCallBack -= OnBlueKeySet;
            GameData.OnBlueKeyAddCallBack -= OnBlueKeyAdd;
            GameData.OnBlueKeyMinCallBack -= OnBlueKeyMin;
        }

        private void OnBlueKeyMin()
        {
            UpdateKeyNumbers();
        }

        private void OnBlueKeySet()
        {
            UpdateKeyNumbers();
        }

        private void OnBlueKeyAdd()
        {
            UpdateKeyNumbers();
        }

        private void OnGoldenKeySet()
        {
            UpdateKeyNumbers();
        }

        private void OnGoldenKeyAdd()
        {
            UpdateKeyNumbers();
        }

        private void OnGoldenKeyMin()
        {
            UpdateKeyNumbers();
        }

        /// <summary>
        /// Both labels are rewritten on any change. The "00" format pads to two digits, so 3 shows
        /// as "03", while 12 and 123 print in full.
        /// </summary>
        private void UpdateKeyNumbers()
        {
            GoldenKeyNumberLabel.text = GameData.GoldenKey.ToString("00");
            BlueKeyNumberLabel.text = GameData.BlueKey.ToString("00");
        }

        public void OpenKey()
        {
            var goldenKeyNumber = 0;
            var blueKeyNumber = 0;
            // MaxX and MaxY are inclusive indexes, hence the + 1 bounds. Because of the else-if, a
            // cell counts toward at most one kind.
            for (int x = 0; x < GridManager.Instance.MaxX + 1; x++)
            {
                for (int y = 0; y < GridManager.Instance.MaxY + 1; y++)
                {
                    if (GridManager.Instance.Map[x,y].Load is GridManager.GoldenKeyGrid)
                    {
                        goldenKeyNumber++;
                    }
                    else if (GridManager.Instance.Map[x, y].Load is GridManager.BlueKeyGrid)
                    {
                        blueKeyNumber++;
                    }
                }
            }

            // The four checks are mutually exclusive and together cover every combination. A
            // single kind is centred at zero, and with none present both rows are hidden.
            if (goldenKeyNumber > 0 && blueKeyNumber <= 0)
            {
                GoldenKeyRoot.localPosition = Vector3.zero;
                GoldenKeyRoot.gameObject.SetActive(true);
                BlueKeyRoot.gameObject.SetActive(false);
            }

            if (goldenKeyNumber <= 0 && blueKeyNumber > 0)
            {
                GoldenKeyRoot.gameObject.SetActive(false);
                BlueKeyRoot.localPosition = Vector3.zero;
                BlueKeyRoot.gameObject.SetActive(true);
            }

            if (goldenKeyNumber <= 0 && blueKeyNumber <= 0)
            {
                GoldenKeyRoot.gameObject.SetActive(false);
                BlueKeyRoot.gameObject.SetActive(false);
            }

            // When both kinds are present, the rows sit 23 units above and below centre. For
            // example, 2 golden cells and 1 blue cell show golden on top and blue beneath.
            if (goldenKeyNumber > 0 && blueKeyNumber > 0)
            {
                GoldenKeyRoot.localPosition = Vector3.up * 23;
                GoldenKeyRoot.gameObject.SetActive(true);
                BlueKeyRoot.localPosition = Vector3.down * 23;
                BlueKeyRoot.gameObject.SetActive(true);
            }
            
            // The labels show GameData's held counts, not the map counts computed above.
            UpdateKeyNumbers();
        }

        /// <summary>
        /// Hides both rows and leaves the label text as it is.
        /// </summary>
        public void CloseKey()
        {
            GoldenKeyRoot.gameObject.SetActive(false);
            BlueKeyRoot.gameObject.SetActive(false);
        }
    }
}
