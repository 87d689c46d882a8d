/*
 * Plays a flipbook on SelfSprite or, when that is null, on the Image of the same object. After a 2
 * s start delay it shows one sprite per UpdateTime through AnimSprites, then waits and plays again
 * from frame 0. The last sprite stays visible during the wait, because nothing resets it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameScript.Main.Anim{

    public class MainEffectAnimController : MonoBehaviour
    {
        public Sprite[] AnimSprites;
        public SpriteRenderer SelfSprite;
        /// <summary>
        /// Fetched in Start only when SelfSprite is null; Update then writes sprites to it.
        /// </summary>
        private Image selfImage;

        /// <summary>
        /// Must be above zero, or frameTimer never counts down and no frame is shown.
        /// </summary>
        public float UpdateTime;

        /// <summary>
        /// Counts down the wait before a run; reaching zero starts the run.
        /// </summary>
        private float delayTime;
        private float frameTimer;
        // The last wait picked after a run.
        private float waitTime;

        private bool isPlayAnim;

        private int spriteIndex;
        // Use this for initialization
        void Start()
        {
            delayTime = 2;
            if (SelfSprite==null)
            {
                selfImage=this.GetComponent<Image>();
            }
        }

        // Update is called once per frame
        void Update()
        {
            // In the frame the delay ends, the frame timer is set and also reduced in the same
            // call.
            if (delayTime>0)
            {
                delayTime-=Time.deltaTime;
                if (delayTime<=0)
                {
                    isPlayAnim=true;
                    frameTimer=UpdateTime;
                    spriteIndex=0;
                }
            }
            if (isPlayAnim)
            {
                // Each frame is shown once frameTimer runs out. So frame 0 also appears only after
                // one UpdateTime.
                if (frameTimer>0)
                {
                    frameTimer-=Time.deltaTime;
                    if (frameTimer<=0)
                    {
                        if (SelfSprite==null)
                        {
                            selfImage.sprite=AnimSprites[spriteIndex];
                        }else{
                            SelfSprite.sprite=AnimSprites[spriteIndex];
                        }
                        // For example, 3 sprites with UpdateTime 0.1 show sprites 0, 1 and 2 about
                        // 0.1, 0.2 and 0.3 s into the run, then the wait begins.
                        if (spriteIndex<AnimSprites.Length-1)
                        {
                            spriteIndex++;
                            // Keeping delayTime at zero leaves the delay branch idle during a run.
                            delayTime=0f;
                            frameTimer=UpdateTime;
                            isPlayAnim=true;
                        }else{
                            isPlayAnim=false;
                            // The wait alternates between 6 and 5 seconds, starting with 6.
                            if (waitTime<=5)
                            {
                                waitTime=6;
                            }else{
                                waitTime=5;
                            }
                            delayTime=waitTime;
                            
                        }
                    }
                    
                }
            }
        }
    }
}
