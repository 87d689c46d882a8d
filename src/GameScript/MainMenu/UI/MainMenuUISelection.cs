/*
 * Builds the level selection screen from two parts. Each item shows one level button and unlocks
 * it either at once or after a lock animation. The select-level view switches the active page, its
 * indicator point and the background sprite by page index. Pages, PageAnims, BgSprites and
 * ChoosePoints are indexed by the same page id, so each needs an entry for every page from 0 to 5.
 * Both parts write state into GameData that the button events read back.
 */
using GameCode;
using GameCode.Common;
using GameScript.Global;
using GameScript.Global.Logic;
using GameScript.Main.Data;
using UnityEngine;
using UnityEngine.UI;

namespace GameScript.MainMenu.UI
{
    public class MainMenuUISelectionItem:MonoBehaviour
    {
        public Transform CloseHint;
        public Animator OpenLock;

        public Text LevelLabel;

        public bool IsOpen;

        public int LevelIndex;

        private float delayTime;
        /// <summary>
        /// With isDelay, the lock animation plays after 0.5 and the button stays locked until
        /// 1.667; otherwise it unlocks at once. ButtonToLevle's IsOpen check follows this delay.
        /// </summary>
        public void Open(bool isDelay)
        {
            if (isDelay)
            {
                GameTimer.OpenOnce(0.5f, () =>
                {
                    // Skips the animation if the page holding the item was hidden in the meantime.
                    if (transform.parent.gameObject.activeSelf)//这里必须判断
                    {
                        if (!GameData.IsOpenSelectionOpenLockAudio)//这里必须判断，音乐不重复播放
                        {
                            GameMonoSingleton<GlobalLogic>.Instance.OnPlayAudio(AudioConst.SELECTION_OPEN_LOCK);
                            GameData.SetOpenSelectionOpenLockAudio(true);
                        }
                        OpenLock.Play("OpenLock");
                    }

                });
                delayTime = 1.667f;
            }
            else
            {
                delayTime = 0;
            }
           

            // Labels are 1-based: LevelIndex 0 shows "1".
            LevelLabel.text = (LevelIndex + 1).ToString();
            GameTimer.OpenOnce(delayTime, () =>
            {
                CloseHint.gameObject.SetActive(false);
                IsOpen = true;
            });
        }
    }
    
    public class MainMenuUISelectLevel:MonoBehaviour
    {
        public Transform Root;
        
        public GameObject[] Pages;
        public Animator[] PageAnims;

        public Sprite[] BgSprites;
        public Image Bg;

        public Image[] ChoosePoints;
        public void OpenRoot()
        {
            Root.gameObject.SetActive(true);
        }
        public void CloseRoot()
        {
            if (Root.gameObject.activeSelf)//解决没打开UI就关UI的bug
            {
                Root.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// While the root is hidden, the energy UI is closed every frame.
        /// </summary>
        private void Update()
        {
            if (!Root.gameObject.activeSelf)
            {
                GameMonoSingleton<GlobalLogic>.Instance.CloseEnergyUI();
            }
        }

        /// <summary>
        /// Swaps from page openId - 1 to openId after 0.25, so openId must be at least 1. The
        /// animator is re-enabled because PlayPageAnim and ClosePageAnim switch it off. The page is
        /// saved so AutoStartGame starts from it.
        /// </summary>
        public void NextPage(int openId)
        {
            GameTimer.OpenOnce(0.25f, () =>
            {
                Pages[openId - 1].gameObject.SetActive(false);
                Pages[openId].gameObject.SetActive(true);

                ChoosePoints[openId - 1].gameObject.SetActive(false);
                ChoosePoints[openId].gameObject.SetActive(true);
            
                Bg.sprite = BgSprites[openId];

                PageAnims[openId].enabled = true;
                PageAnims[openId].Play("Empty");
                PageAnims[openId].Play("PageShow");
                GameData.SetCurrentPageId(openId);
            });
            

        }

        /// <summary>
        /// Mirror of NextPage that leaves page openId + 1, so openId + 1 must be a valid page.
        /// </summary>
        public void LastPage(int openId)
        {
            GameTimer.OpenOnce(0.25f, () =>
            {
                Pages[openId + 1].gameObject.SetActive(false);
                Pages[openId].gameObject.SetActive(true);

                ChoosePoints[openId + 1].gameObject.SetActive(false);
                ChoosePoints[openId].gameObject.SetActive(true);
            
                Bg.sprite = BgSprites[openId];

                PageAnims[openId].enabled = true;
                PageAnims[openId].Play("Empty");
                PageAnims[openId].Play("PageShow");
                GameData.SetCurrentPageId(openId);
            });
        }

        /// <summary>
        /// Runs at once, unlike the page buttons. Every page whose object is active has its
        /// animation reset and disabled and its animator object and point hidden. Then page id is
        /// shown, animated and stored as the current page.
        /// </summary>
        public void PlayPageAnim(int id)
        {
            for (int i = 0; i < PageAnims.Length; i++)
            {
                if (Pages[i].gameObject.activeSelf)//关闭所有打开的页
                {
                    PageAnims[i].Play("Empty");
                    PageAnims[i].enabled = false;
                    PageAnims[i].gameObject.SetActive(false);
                    ChoosePoints[i].gameObject.SetActive(false);
                }
            }
            Bg.sprite = BgSprites[id];
            ChoosePoints[id].gameObject.SetActive(true);
            PageAnims[id].gameObject.SetActive(true);
            PageAnims[id].enabled = true;//开启要播动画的页动画
            PageAnims[id].Play("Empty");
            PageAnims[id].Play("PageShow");
            GameData.SetCurrentPageId(id);

        }

        /// <summary>
        /// Resets and disables the animation on visible pages but leaves them shown.
        /// </summary>
        public void ClosePageAnim()
        {
            for (int i = 0; i < PageAnims.Length; i++)
            {
                if (Pages[i].gameObject.activeSelf)//关闭所有打开的页
                {
                    PageAnims[i].Play("Empty");
                    PageAnims[i].enabled = false;
                }
            }
        }
    }
}
