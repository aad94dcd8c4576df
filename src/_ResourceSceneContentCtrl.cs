/*
 * On start, turns on the gyroscope through GameManager, but only when a main camera exists.
 */
using UnityEngine;

public class _ResourceSceneContentCtrl : MonoBehaviour {

    // Use this for initialization
    void Start () {
        _ResetContentModel();
    }
	
	void LateUpdate () {
       
	}

    void _ResetContentModel()
    {
        // Camera.main is null when no enabled camera is tagged MainCamera, and then the gyroscope
        // is left unchanged.
        if (Camera.main == null)
        {
            return;
        }

        GameManager.Inst.EnableGyro(true);
    }
}
