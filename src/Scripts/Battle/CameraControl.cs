/*
 * Shakes Camera.main's position for 0.2 seconds at strength 0.15 through DOTween.
 */
using DG.Tweening;
using UnityEngine;

public static class CameraControl
{
    /// <summary>
    /// 对决命中时主摄像机震动
    /// </summary>
    public static void Shake()
    {
        Camera.main.transform.DOShakePosition(0.2f, 0.15f);
    }
}
