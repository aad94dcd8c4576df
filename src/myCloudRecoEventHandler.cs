using LitJson;
using UnityEngine;
using Vuforia;

/// <summary>
/// Receives cloud recognition results: tracks the found target on the image target, fetches its
/// information from the server and has MyImageTargetBehaviour create its content.
/// </summary>
public class myCloudRecoEventHandler : MonoBehaviour, ICloudRecoEventHandler
{
    public GameObject m_ImageTarget;

    void Start()
    {
        GetComponent<CloudRecoBehaviour>().RegisterEventHandler(this);
    }

    public void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult)
    {
        GlobalVariables.currState = GlobalDefine.trackState.tsFound;
        ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        tracker.TargetFinder.EnableTracking(targetSearchResult, m_ImageTarget);
        HttpHelper.getTargetInfo(targetSearchResult.UniqueTargetId, onTargetInfo);
    }

    void onTargetInfo(JsonData json)
    {
        MyImageTargetBehaviour.instance.setTargetInfo(json, onContentCreated);
    }

    void onContentCreated()
    {
        GlobalVariables.currState = GlobalDefine.trackState.tsParsed;
        GameManager.m_isModelExist = true;
    }
}
