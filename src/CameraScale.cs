/*
 * Scales the camera's field of view once at start, comparing the screen shape with an 800 by 480
 * design. For example, a 1080 by 1920 screen gives fixedHeight 853, multiplying the field of view
 * by about 1.33, while a less tall screen multiplies it by 1.25.
 */
using UnityEngine;
using System;

public class CameraScale : MonoBehaviour {
    
	void Start () {
        int designHeight = 480;
        int designWidth = 800;
        int fixedHeight;

        if (Convert.ToSingle(Screen.height) / Screen.width >
            Convert.ToSingle(designWidth) / designHeight)//测试设备（1.875）比在编辑器中开发的分辨率（1.6）瘦长，则按宽度适配  
        {
            fixedHeight = Mathf.RoundToInt(Convert.ToSingle(designHeight) / Screen.width * Screen.height);  
        }  
        else  
        {  
            fixedHeight = designWidth;  
        }  
        
        Camera componentCamera =  GetComponent<Camera>();
        componentCamera.fieldOfView *= fixedHeight / 640f;
	}

}
