/*
 * Applies one of a fixed set of full-screen resolutions and remembers the choice and the screen
 * direction in static fields. SetResolution maps each enum value to a width, a height and a
 * direction, and calls SetDirection before Screen.SetResolution. SetDirection always records the
 * direction but changes orientation settings only on Android. Both current values can be read back
 * through static properties.
 */
using UnityEngine;

namespace GameCode.Common
{
    /// <summary>
    /// 设置运行分辨率
    /// </summary>
    public class GameScreen
    {
        /// <summary>
        /// Names start with H for horizontal or V for vertical, then the aspect ratio and the size;
        /// the switch below gives each value its width and height.
        /// </summary>
        public enum Resolution
        {
            H16_9_1920x1080 = 0,
            H16_9_1440x810 = 1,
            H16_9_1280x720 = 2,
            H16_10_1280x800 = 3,
            H4_3_1024x768 = 4,
            V16_9_1080x1920 = 5,
            V16_9_810x1440 = 6,
            V16_9_720x1280 = 7,
        }

        public enum Direction
        {
            Vertical,
            Horizontal,
        }

        /// <summary>
        /// Reads the last value SetResolution recorded.
        /// </summary>
        public static Resolution CurrentResolution { get { return currentResolution; } }

        /// <summary>
        /// The last resolution that SetResolution applied; 1280x720 until it is first called.
        /// </summary>
        static Resolution currentResolution = Resolution.H16_9_1280x720;
        
        public static void SetResolution(Resolution res)
        {
            int w = 0;
            int h = 0;

            // A value outside the enum matches no case, so w and h stay 0 and the direction is
            // left as it was; the value is still passed on and recorded.
            switch(res)
            {
                case Resolution.H16_10_1280x800:
                    {
                        w = 1280;
                        h = 800;
                        SetDirection(Direction.Horizontal);
                    }
                    break;
                case Resolution.H16_9_1280x720:
                    {
                        w = 1280;
                        h = 720;
                        SetDirection(Direction.Horizontal);
                    }
                    break;
                case Resolution.H16_9_1440x810:
                    {
                        w = 1440;
                        h = 810;
                        SetDirection(Direction.Horizontal);
                    }
                    break;
                case Resolution.H16_9_1920x1080:
                    {
                        w = 1920;
                        h = 1080;
                        SetDirection(Direction.Horizontal);
                    }
                    break;
                case Resolution.H4_3_1024x768:
                    {
                        w = 1024;
                        h = 768;
                        SetDirection(Direction.Horizontal);
                    }
                    break;
                case Resolution.V16_9_1080x1920:
                    {
                        w = 1080;
                        h = 1920;
                        SetDirection(Direction.Vertical);
                    }
                    break;
                case Resolution.V16_9_720x1280:
                    {
                        w = 720;
                        h = 1280;
                        SetDirection(Direction.Vertical);
                    }
                    break;
                case Resolution.V16_9_810x1440:
                    {
                        w = 810;
                        h = 1440;
                        SetDirection(Direction.Vertical);
                    }
                    break;


                       
            }

            // The third argument asks for full screen; e.g. V16_9_720x1280 gives 720 by 1280 after
            // the direction is set to Vertical.
            Screen.SetResolution(w, h, true);
            currentResolution = res;
        }

        public static Direction CurrentDirection { get { return currentDiretion; } }
        /// <summary>
        /// Horizontal until SetDirection is first called.
        /// </summary>
        static Direction currentDiretion = Direction.Horizontal;
        public static void SetDirection(Direction d)
        {          
            currentDiretion = d;

            // On other platforms, only the recorded direction changes.
            if (Application.platform == RuntimePlatform.Android)
            {
                
                if (d == Direction.Horizontal)
                {
                    
                    // Landscape is locked: autorotation is allowed only to landscape left, and
                    // both portrait directions are off.
                    Screen.orientation = ScreenOrientation.Landscape;
                    Screen.autorotateToLandscapeLeft = true;
                    Screen.autorotateToLandscapeRight = false;

                    Screen.autorotateToPortrait = false;
                    Screen.autorotateToPortraitUpsideDown = false;

                }
                else
                {

                    // Portrait is locked: autorotation is allowed only to upright portrait.
                    Screen.orientation = ScreenOrientation.Portrait;
                    Screen.autorotateToLandscapeLeft = false;
                    Screen.autorotateToLandscapeRight = false;

                    Screen.autorotateToPortrait = true;
                    Screen.autorotateToPortraitUpsideDown = false;

                }
            }
           
        }
        
    }
}
