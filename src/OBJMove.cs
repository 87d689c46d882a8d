/*
 * Moves the object in a straight line from where it stood at Open to Target, over MoveTime seconds
 * after an optional delay. It then snaps onto Target and calls OnOver once.
 */
using GameCode.Common;
using UnityEngine;

/// <summary>
/// 在 MoveTime 秒内把物体移到 Target 的位置，到达时调用 OnOver
/// </summary>
public class OBJMove : MonoBehaviour
{
    public Transform Target;
    public float MoveTime = 0.5f;

    public GameAction OnOver;

    private bool isOpen = false;
    private float delayTime;
    private float time;
    private Vector3 startPos;

    public void Open(float delay)
    {
        isOpen = true;
        delayTime = delay;
        time = 0;
        startPos = transform.position;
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
        if (time >= MoveTime)
        {
            isOpen = false;
            transform.position = Target.position;
            if (OnOver != null)
            {
                OnOver();
            }
            return;
        }
        // Target.position is read every frame, so a moving target is followed. With MoveTime 0.5
        // and time 0.25, the object is halfway.
        transform.position = Vector3.Lerp(startPos, Target.position, time / MoveTime);
    }
}
