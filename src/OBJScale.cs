/*
 * Pulses the object's scale after an optional delay. It grows linearly from its base scale to
 * MaxScale times that size over the first half of ScaleTime and calls OnCenter once at the peak.
 * Over the second half it shrinks back, and Close restores the exact base scale.
 */
using GameCode.Common;
using UnityEngine;

/// <summary>
/// 缩放脉冲：放大到 MaxScale 倍再缩回，放到最大时调用一次 OnCenter
/// </summary>
public class OBJScale : MonoBehaviour
{
    public float MaxScale = 1.2f;
    public float ScaleTime = 0.3f;

    public GameAction OnCenter;

    private Vector3 baseScale;
    private bool isOpen = false;
    private bool isCenter;
    private float delayTime;
    private float time;

    public void Open(float delay = 0f)
    {
        // The base scale is captured only while idle, so reopening mid-pulse restarts from the
        // original size, not the enlarged one.
        if (!isOpen)
        {
            baseScale = transform.localScale;
        }
        isOpen = true;
        isCenter = false;
        delayTime = delay;
        time = 0;
    }

    public void Close()
    {
        if (isOpen)
        {
            isOpen = false;
            transform.localScale = baseScale;
        }
    }

    void Update()
    {
        if (!isOpen)
        {
            return;
        }
        if (delayTime > 0)
        {
            delayTime -= Time.deltaTime;
            return;
        }
        time += Time.deltaTime;
        float half = ScaleTime / 2;
        if (!isCenter && time >= half)
        {
            isCenter = true;
            transform.localScale = baseScale * MaxScale;
            if (OnCenter != null)
            {
                OnCenter();
            }
        }
        if (time >= ScaleTime)
        {
            Close();
            return;
        }
        // 前半段放大，后半段缩回
        float t = time < half ? time / half : (ScaleTime - time) / half;
        // With MaxScale 1.2 and ScaleTime 0.3, half is 0.15. At time 0.075, t is 0.5, so the scale
        // is 1.1 times the base.
        transform.localScale = baseScale * (1 + (MaxScale - 1) * t);
    }
}
