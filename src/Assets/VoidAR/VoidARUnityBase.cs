/*
 * Scene-side driver: on Awake it configures the shared tracking instance from inspector fields,
 * then loads target files for every scene object carrying an IMarker in a coroutine, and hands
 * them over in one batch. Update calls the shared update every frame, pausing closes and reopens
 * the camera on mobile, and destroying the component unloads everything. The tracking side calls
 * back into UpdateTracking and Set3DPos to show, hide and place the markerless content under
 * markerlessParent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class VoidARBase : MonoBehaviour {
    /// <summary>
    /// The declaration order sets the values: init receives this value plus one.
    /// </summary>
    public enum EMarkerType
	{
        Shape,
		Image,
		Markerless,
        MarkerSlam
	}
	public EMarkerType markerType;
    public bool is_use_cloud = false;
	private int lastTrackingState = -1;

    /*
     *
     *Set the target formwork accessKey
     */
    public string accessKey = "";
    /*
     *
     *Set the target formwork secretKey
     */
    public string secretKey = "";

    public bool UseExtensionTracking = false;
    public int shapeMatchAccuracy = 5;
    public bool tracking = true;//目标跟随物体
    public int simultaneousTrackingMax = 1;//一个场景中同时支持的最大数量
    public GameObject markerlessParent;
    [HideInInspector]
    public int CameraIndex = 0;
    private ITricking currTracking = null;
   

    protected virtual void Awake()
    {
        // init runs before the coroutine starts, and match is called right after, so target
        // loading usually finishes in later frames.
        VoidAR.GetInstance().init(CameraIndex, (int)markerType + 1, UseExtensionTracking, simultaneousTrackingMax);
        StartCoroutine(this.AddTargets());

        if (markerType == EMarkerType.Shape)
        {
            VoidAR.GetInstance().setShapeMatchLevel(shapeMatchAccuracy);
        }
        VoidAR.GetInstance().match();
        // Cloud image, markerless and MarkerSlam modes require both keys; if either is empty only
        // an error is logged and setUser is not called.
        if ((markerType == EMarkerType.Image && is_use_cloud) || (markerType == EMarkerType.Markerless) || (markerType == EMarkerType.MarkerSlam))
        {
            if ((accessKey.Equals("")) || secretKey.Equals(""))
            {
                Debug.LogError("key error");
            }
            else
            {
                VoidAR.GetInstance().setUser(accessKey, secretKey, is_use_cloud);
            }
        }
        if (markerType == EMarkerType.Markerless)
        {
            if (markerlessParent == null) {
                Debug.LogError("MarkerlessNode error");
                return;
            }
            // Without a markerlessParent, Awake stops here, and UpdateTracking and Set3DPos will
            // not work.
            currTracking = markerlessParent.GetComponent(typeof(ITricking)) as ITricking;            
        }
    }
    void Update()
    {
        VoidAR.GetInstance().update();
    }

    protected virtual void OnDestroy()
    {
        VoidAR.GetInstance().unloadResource();
    }

    void OnApplicationPause(bool pause)
    {
        if (Application.isMobilePlatform == true)
        {
            if (pause)
            {
                VoidAR.GetInstance().CloseCamera();
            }
            else
            {
                int opened = 0;
                VoidAR.GetInstance().OpenCamera(CameraIndex, ref opened);
                VoidAR.GetInstance().StartCapture();
            }
        }
    }
    protected virtual void OnApplicationQuit()
    { 
    }

    //把本地资源的数据编码放在本地描述数组中
    //把本地资源的url编码放在本地路徑数组中
    IEnumerator AddTargets() {
        // Searches all active GameObjects; each target file is loaded with a yield, so targets
        // load one after another.
        GameObject[] gameObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        List<VoidAR.Image2ImageTarget> image2ImageTargets = new List<VoidAR.Image2ImageTarget>();
        for (int i = 0; i < gameObjects.Length; i++)
        {
            IMarker marker = gameObjects[i].GetComponent(typeof(IMarker)) as IMarker;
            Texture2D texture;
            if (marker != null)
            {
                VoidAR.Image2ImageTarget obj = new VoidAR.Image2ImageTarget();
                obj.isMarkerLocal = true;
                obj.ImageTarget = gameObjects[i];
                if (Application.platform == RuntimePlatform.Android)
                {
                    obj.imageUrl = Application.streamingAssetsPath + "/" + marker.GetPath() + ".bin";
                }
                else
                {
                    obj.imageUrl = "file://" + Application.streamingAssetsPath + "/" + marker.GetPath() + ".bin";
                }
                WWW file = new WWW(obj.imageUrl);
                yield return file;
                // If "<path>.bin" fails to load, the bare path is tried as an image file and
                // decoded into raw pixel bytes; a target that fails both loads is left out.
                if (file.error != null)
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        obj.imageUrl = Application.streamingAssetsPath + "/" + marker.GetPath();
                    }
                    else
                    {
                        obj.imageUrl = "file://" + Application.streamingAssetsPath + "/" + marker.GetPath();
                    }
                    file = new WWW(obj.imageUrl);
                    yield return file;
                    if (file.error == null)
                    {
                        texture = new Texture2D(2, 2);
                        texture.LoadImage(file.bytes);
                        obj.imagewidth = texture.width;
                        obj.imageheight = texture.height;
                        obj.imagedata = VoidARUtils.Color32ArrayToByteArray(texture.GetPixels32());
                        obj.type = VoidAR.Image2ImageTarget.targetType.ImageType;
                        image2ImageTargets.Add(obj);
                    }
                }
                else
                {
                    obj.imagedata = file.bytes;
                    obj.type = VoidAR.Image2ImageTarget.targetType.BinaryType;
                    obj.binarySize = file.bytes.Length;
                    image2ImageTargets.Add(obj);
                }
            }
        }
        // Every loaded target is registered in one call, which also tells the helper that adding
        // is finished.
        VoidAR.GetInstance().addTargets(image2ImageTargets);
    }



	/*
	 * 目标追踪状态回调
	 * 更新UI状态
	 ***
	 * Updates the tracking.
	 * @param stateCode追踪状态 
	 */
	public void UpdateTracking( int stateCode )
	{
        // Acts only in markerless mode and only when the code changes: 1 shows the children and
        // the tracking component, and any other code hides them. lastTrackingState is updated in
        // every case.
        if (markerType == EMarkerType.Markerless && lastTrackingState != stateCode)
        {
            bool active = stateCode == 1;
            
            foreach (Transform child in markerlessParent.transform)
            {
                child.gameObject.SetActive(active);
            }
            
            if (currTracking != null)
            {
                currTracking.UpdateTracking(stateCode);
                currTracking.SetActive(active); 
            }


        }

        lastTrackingState = stateCode;
    }

    public void Set3DPos(Vector4 newPos)
    {
        // Moves the markerless parent to the reported point and resets its rotation and scale;
        // other modes, or a missing parent, are ignored.
        if (markerType == EMarkerType.Markerless && markerlessParent)
        {
            markerlessParent.transform.localPosition = newPos;
            markerlessParent.transform.eulerAngles = new Vector3(0, 0, 0);
            markerlessParent.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }
} // public class VoidARBase end
