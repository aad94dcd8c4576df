/*
 * Lazily created singleton over Vuforia's CameraDevice. It turns the flash torch on or off, and
 * switches cameras by stopping the device, re-initialising it for the chosen direction and
 * starting it again.
 */
using UnityEngine;
using Vuforia;
class CameraManager
{
    public  enum CameraDirection
    {
        cdDefault = 0,
        cdFont = 1,
        cdBack = 2
    };

    /// <summary>
    /// Starts as cdDefault, so a first changeCamera() with no argument returns without touching the
    /// device. It is updated only after Start has been called.
    /// </summary>
    CameraDirection currCameraDirection; 

    /// <summary>
    /// Private, so getInstance is the only way to obtain the shared instance.
    /// </summary>
    CameraManager()
    {

    }

    static CameraManager instance;

    public static CameraManager getInstance()
    {
        if(instance == null)
        {
            instance = new CameraManager();
        }
        return instance;
    }

    public void openLight()
    {
        CameraDevice.Instance.SetFlashTorchMode(true);
    }
    public void closeLight()
    {
        CameraDevice.Instance.SetFlashTorchMode(false);
    }
    public void  changeCamera(CameraDirection direction = CameraDirection.cdDefault)
    {
        if (currCameraDirection == direction)
            return;
        CameraDevice.Instance.Stop();
        switch (direction)
        {
            case CameraDirection.cdFont:
                {
                    CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_FRONT);
                    break;
                }
            case CameraDirection.cdBack:
                {
                    CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
                    break;
                }
            default:
                {
                    CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_DEFAULT);
                    break;
                }
        }
        CameraDevice.Instance.Start();
        currCameraDirection = direction;
    }
}
