/*
 * On each tap or left click, sets the Vuforia camera to normal focus and then back to continuous
 * autofocus, so continuous autofocus is applied again.
 */
using UnityEngine;
using Vuforia;
using UnityEngine.UI;

namespace Vuforia
{
/// <summary>
/// 保持相机一直聚焦类。 用于解决Vuforia识别图片时，提示“请将摄像头对准面积大的图像”的情况
/// </summary>
    public class J_KeepCamFocus : MonoBehaviour
    {
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
                CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
            }
        }
    }
}
