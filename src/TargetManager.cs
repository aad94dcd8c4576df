/*
 * Creates content under a parent object: models from asset bundle files, the Video prefab from
 * Resources with its play flags, and audio sources whose clip comes from a bundle or an mp3 file.
 * Loading and instantiation go through MyHelper.Instance, so a MyHelper must have run Awake before
 * any of these methods are called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


class TargetManager : MonoBehaviour
{
    public TargetManager()
    {
    }

    //通过bundle路径加载资源
    public static GameObject createObjectByBundle(GameObject parent, string assetBundlePath)
    {
        GameObject go = MyHelper.Instance.createGameObjectByBundle(assetBundlePath);
        MyHelper.showLogMsg("--parent:" + parent);
        MyHelper.showLogMsg("go:" + go);
        // Setting transform.parent keeps the object's world position and rotation rather than its
        // local offsets.
        go.transform.parent = parent.transform;
        return go;
    }

    //通过resource路径加载资源，用于加载视频模型
    public static GameObject createObjectByResource(GameObject parent, string prefabPath)
    {
        GameObject go = MyHelper.Instance.createGameObjectByResource(prefabPath);
        go.transform.parent = parent.transform;
        return go;
    }

    //创建3D模型
    public static GameObject create3DObject(GameObject parent, string assetBundlePath)
    {
        // 3D and 2D models are loaded the same way; only the name of the call differs.
        return createObjectByBundle(parent, assetBundlePath);
    }

    //创建2D模型
    public static GameObject create2DObject(GameObject parent, string assetBundlePath)
    {
        return createObjectByBundle(parent, assetBundlePath);
    }

    //创建视频播放模型
    public static GameObject createVideoObject(GameObject parent, bool autoPlay, bool loop)
    {
        string prefabPath = "Prefabs/Video";
        GameObject go = createObjectByResource(parent, prefabPath);
        go.transform.parent = parent.transform;

        // The Video prefab must carry a VideoPlaybackBehaviour for the flags to be set.
        VideoPlaybackBehaviour vpb = go.GetComponent<VideoPlaybackBehaviour>();
        vpb.m_autoPlay = autoPlay;
        vpb.m_loop = loop;
        return go;
    }

    //创建音频
    //从bundle 文件中读取声音
    public static GameObject createAudioWithAssetBundle(int id, GameObject go, string assetBundlePath, bool autoplay, bool loop)
    {
        // Each call adds another AudioSource to go, even if one is already there.
        AudioSource audioSource = go.AddComponent<AudioSource>();
        audioSource.loop = loop;
        audioSource.clip = (AudioClip)MyHelper.Instance.loadResFromBundle(assetBundlePath);
        // The clip is named after id.
        audioSource.clip.name = id.ToString();
        if (autoplay)
        {
            audioSource.Play();
        }
        return go;
    }
    //读取mp3
    public static IEnumerator createAudioWithMP3(int id, GameObject go, string mp3FilePath, bool autoplay, bool loop)
    {
        AudioSource src = go.AddComponent<AudioSource>();
        src.loop = loop;
        // This is a coroutine, so it must be started with StartCoroutine. The clip is assigned
        // only after the WWW request has finished loading the file.
        WWW www = new WWW("file:///" + mp3FilePath);
        yield return www;
        src.clip = www.audioClip;
        src.clip.name = id.ToString();
        if (autoplay)
        {
            src.Play();
        }
    }
}
