/*
 * Test hooks: initializes ads on Start and gives UI a way to trigger award ads.
 */
using TG;
using UnityEngine;
using UnityEngine.UI;

public class TGTest : MonoBehaviour
{
    void Start()
    {
        TGInterface.Instance.Init();
    }

    
    public void ShowAward()
    {
        TGInterface.Instance.ShowAwardAD();
    }

    public void ShowVideo()
    {

    }

}
