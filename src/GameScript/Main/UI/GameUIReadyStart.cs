/*
 * Shows a ready-to-start animation: Open activates the animator's object and plays "play", and
 * Close switches to "empty" before hiding the object.
 */
using GameCode;
using GameCode.Common;
using GameScript.Main.Data;
using UnityEngine;
using UnityEngine.UI;

namespace GameScript.Main.UI
{
    public class GameUIReadyStart : MonoBehaviour
    {
        public Animator AnimatorRoot;

        public void Open()
        {
            AnimatorRoot.gameObject.SetActive(true);
            AnimatorRoot.Play("play");
        }

        public void Close()
        {
            AnimatorRoot.Play("empty");
            AnimatorRoot.gameObject.SetActive(false);
        } 
    }
}
