/*
 * Runs camera-based tracking by driving a platform-chosen native helper from a single shared
 * instance, then applying its results to the main camera, a background quad and registered target
 * objects. init opens the camera, sizes the background from the reported field of view, creates
 * the background textures and starts capture, and must run before update. Each update while
 * tracking reads the frame result, background orientation, pose matrices and a comma-separated
 * list of found target names. These drive the camera transform and each MarkerMap's visibility
 * according to the configured marker type. Targets enter the shared name-keyed dictionary through
 * addTargets or addCloudTarget, and unloadResource clears it along with the instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using AOT;
using UnityEngine;

/// <summary>
/// Holds all tracking state for the scene; the mMarkers dictionary, the matrix buffer and the
/// background textures are shared between init and every later updateTracking call.
/// </summary>
public class VoidAR {
	/// <summary>
	/// Only E_Tracking makes update do any work; E_Init is promoted to E_Tracking on the next
	/// update, and the other states leave the frame untouched.
	/// </summary>
	public enum EState
	{
		E_Init = 0,
		E_Tracking = 1,
		E_Lost = 2,
		E_CameraNotOpened = 3,
        E_Error = 4
	};	

	/// <summary>
	/// Filled by helper.InitBGTexture: the size is the camera frame size, and the two handles are
	/// wrapped as external textures only on Android and iOS.
	/// </summary>
	struct ExternalTextureDesc
	{
		public IntPtr		tex1;
		public IntPtr		tex2;
		public int			width;
		public int			height;
	};
    /// <summary>
    /// ImageType targets pass imagedata as raw pixels together with imagewidth and imageheight,
    /// while BinaryType targets pass imagedata with binarySize; imageUrl becomes the dictionary
    /// key.
    /// </summary>
    public class Image2ImageTarget
    {
        public enum targetType{
            ImageType = 0,
            BinaryType = 1
        };
        public bool isMarkerLocal;
        public string imageUrl;
        public GameObject ImageTarget;
        public byte[] imagedata;
        public int imagewidth;
        public int imageheight;
        public int binarySize;
        public targetType type;
    };
    /// <summary>
    /// find is cleared at the start of each tracking frame, set when the plugin reports this
    /// entry's name, and then passed to marker.SetActive.
    /// </summary>
    public class MarkerMap //shape match and slam match
    {
        public GameObject gameObject;
        public IMarker marker;
        public bool find;
    };
   

    private bool isFrontCamera = false;
    private static VoidAR instance;
	public EState state;
	private float fov = 0;
	/// <summary>
	/// Allocated in init as 160 doubles and refilled by GetMatchResult every frame; the markerless
	/// path also reads indices 16 to 18 as a camera-space position.
	/// </summary>
	private double[] vmMatrixData;
	private GameObject backGround;	
	private Texture2D bgTexture1;
	private Texture2D bgTexture2;

    //YUV & RGB
    Vector3 bgscale;
	float aspectRatio = 0;
	/// <summary>
	/// Stored zero-based: init subtracts 1 from the value it receives.
	/// </summary>
	VoidARBase.EMarkerType markerType = 0;
	ExternalTextureDesc externalTexture;
    /// <summary>
    /// Keyed by image url or marker path; each frame these keys are compared, after Trim, with the
    /// names the plugin reports.
    /// </summary>
    Dictionary<string, MarkerMap> mMarkers = new Dictionary<string, MarkerMap>();
    IVoidARHelper _helper;
    /// <summary>
    /// When 1, the next successful markerless frame moves the markerless parent to the reported
    /// position and resets the flag to 0; startMarkerlessTracking and resetMarkerless set it back
    /// to 1.
    /// </summary>
    int isReplaceObject = 1;
    int markerlessErrorCode = 0;

    /// <summary>
    /// Private, so instances come only from GetInstance; in the editor the platform is neither
    /// Android nor iPhone, so the default helper is chosen, which the SetDebugLog cast in init
    /// relies on.
    /// </summary>
    VoidAR()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            _helper = new VoidARAndroidHelper();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _helper = new VoidARiOSHelper();
        }
        else
        {
            _helper = new VoidARDefaultHelper();
        }
    }
    public IVoidARHelper helper
    {
        get { return _helper; }
    }
	/// <summary>
	/// 		一般性方法
	/// ********************************************************
	/// </summary>
	/// <returns> VoidAR  instance</returns>
	public static VoidAR GetInstance ()
	{
		if (instance == null) {
			instance = new VoidAR ();
		}		
		return instance;
	}

    public void setShapeMatchLevel(int lvl)
    {
        helper.SetShapeMatchLevel(lvl);
    }
	/// <summary>
	/// 			 初始化
	/// * 获取FOV
	/// * 设置background
	/// * 开启摄像头
	/// *********************************************************
	/// </summary>
	/// <param name="cameraIndex">Camera index.</param>
	/// <param name="_markerType">Marker type.</param>
	public void init (int cameraIndex, int _markerType, bool extensionTracking, int trackmax)
	{	
		int opened = 0;

		OpenCamera(cameraIndex, ref opened);
        helper.Init(_markerType, extensionTracking, trackmax);

		// VoidARBase passes its enum value plus one, so for example Markerless (2) arrives as 3
		// and is stored back as 2.
		markerType = (VoidARBase.EMarkerType)(_markerType - 1);


		float _backgroundScaleX = 0;
		float _backgroundScaleY = 0;
        helper.GetFOV(Screen.width, Screen.height, ref fov, ref _backgroundScaleX, ref _backgroundScaleY);
		// The helper reports fov in radians; for example 0.8 rad becomes 0.8 * 180 / π ≈ 45.8
		// degrees for the camera.
		Camera.main.fieldOfView = fov * 180 / Mathf.PI;

        if (Application.isEditor)
        {
            IntPtr logFuncPtr = Marshal.GetFunctionPointerForDelegate(logCallBack);
            (helper as VoidARDefaultHelper).SetDebugLog(logFuncPtr);
        }

		// The main camera's first child is taken as the background quad, so the camera must have
		// at least one child.
		backGround = Camera.main.transform.GetChild(0).gameObject;
		backGround.GetComponent<Renderer>().enabled = true;
		// The quad sits 10 units inside the far plane; with farClipPlane 1000 it is at z = 990,
		// and the helper's scale factors are multiplied by 990 so the quad spans the view at that
		// depth; the negative Y flips the image vertically.
		backGround.transform.localPosition = new Vector3(0, 0, Camera.main.farClipPlane - 10);
		_backgroundScaleY *= backGround.transform.localPosition.z;
		_backgroundScaleX *= backGround.transform.localPosition.z;
		backGround.transform.localScale = new Vector3(_backgroundScaleX, -_backgroundScaleY, 1);
		initBGTexture();
		// Room for ten 4x4 matrices of doubles.
		vmMatrixData = new double[16 * 10];
        if (Application.isMobilePlatform)
        {
            if (cameraIndex == 1)//相机为前置时
            {
                this.isFrontCamera = true;
            }
            else
            {
                this.isFrontCamera = false;
            }
        }
        else
        {
            this.isFrontCamera = false;
        }
		
		StartCapture();

		state = EState.E_Tracking;
	}

    
	private void initBGTexture ()
	{	
        // On mobile the camera frame stays in native textures: the full-size luma texture and a
        // half-size chroma texture (800x480 gives 400x240) are wrapped directly and combined by
        // the YUV420 shader.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

            int texName1 = 0;
            int texName2 = 0;
            helper.InitBGTexture(ref texName1, ref texName2, ref externalTexture.width, ref externalTexture.height);
            externalTexture.tex1 = (IntPtr)texName1;
            externalTexture.tex2 = (IntPtr)texName2;
            bgTexture1 = Texture2D.CreateExternalTexture(externalTexture.width, externalTexture.height, TextureFormat.ARGB32, false, false, externalTexture.tex1);
            bgTexture1.filterMode = FilterMode.Bilinear;
            bgTexture1.wrapMode = TextureWrapMode.Clamp;
           

            bgTexture2 = Texture2D.CreateExternalTexture(externalTexture.width / 2, externalTexture.height / 2, TextureFormat.Alpha8, false, false, externalTexture.tex2);
            bgTexture2.filterMode = FilterMode.Bilinear;
            bgTexture2.wrapMode = TextureWrapMode.Clamp;
            backGround.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/YUV420");
            backGround.GetComponent<Renderer>().material.SetTexture("Yp", bgTexture1);
            backGround.GetComponent<Renderer>().material.SetTexture("CbCr", bgTexture2);
        }
        else
        {
            int texName1 = 0;
            int texName2 = 0;
            helper.InitBGTexture(ref texName1, ref texName2, ref externalTexture.width, ref externalTexture.height);
            bgTexture1 = new Texture2D(externalTexture.width, externalTexture.height, TextureFormat.ARGB32, false);
            bgTexture1.filterMode = FilterMode.Bilinear;
            bgTexture1.wrapMode = TextureWrapMode.Clamp;
            Debug.Log("width: " + externalTexture.width + "   height: " + externalTexture.height);
        }

	}

    public bool isMarkerExist(string name)
    {
        return mMarkers.ContainsKey(name);
    }

    public void addCloudTarget(IMarker m, GameObject obj)
    {
        VoidAR.MarkerMap markerMap = new VoidAR.MarkerMap();
        markerMap.gameObject = obj;
        markerMap.marker = m;
        // A path already present keeps its first entry, and the new map is dropped.
        if (!mMarkers.ContainsKey(m.GetPath()))
        {
            mMarkers.Add(m.GetPath(), markerMap);
        }
    }


    /// <summary>
    /// 打开摄像头
    /// Open camera.
    /// </summary>
    /// <param name="cameraIndex">Camera index.</param>
    /// <param name="opened">Opened.</param>
	public void OpenCamera (int cameraIndex,ref int opened)
	{
        // Requests an 800x480 capture; opened is set to 1 on success and 0 otherwise, and callers
        // in this code ignore it.
        if (helper.OpenCamera(cameraIndex, 800, 480, 0))
        {
			opened = 1;
        }
        else
        {
			opened = 0;
		}
	}

	public void CloseCamera ()
	{
        helper.CloseCamera();
	}

	public void StartCapture ()
	{
        helper.StartCapture();
	}
    public void StopCapture()
    {
        helper.StopCapture();  
    }
    public bool checkNet()
    {
        return helper.HasNetworkConnection();
    }

    /*
	 * 停止摄像头数据捕获
	 **********************************************
	 * Stops the capture.
	 */
	public void stopCapture ()
	{
        helper.StopCapture();
	}

	/// <summary>
	/// * 释放资源
	/// ********************************
	/// Unloads the resource.
	/// </summary>
	public void unloadResource ()
	{
        helper.UnloadResource();
        mMarkers.Clear();
		instance = null;
	}
	/// <summary>
    /// * 更新
	/// ******************************
    /// * 同一帧内实时更新
	/// </summary>
	/// <returns>
	/// The update.
	/// </returns>
	public int update ()
	{           
        {
            switch (state)
            {
                case EState.E_Init:
                    state = EState.E_Tracking;
                    break;
                case EState.E_Tracking:
                    updateTracking();
                    break;
                case EState.E_Lost:
                    break;

                case EState.E_CameraNotOpened:
                    break;

            }
        }
		return 0;
	}

    public void match()
    {
        helper.Match();
    }

    public void reset()
    {
        helper.Reset();
    }

     
	/// <summary>
    /// * 得到追踪状态（影响AR显示）
	/// </summary>
	/// <returns> 追踪状态</returns>
	public int getTrackStatus ()
	{
        return helper.GetTrackingStatus();
	}

    public void addCurrentShapeImageTarget(ref int success, byte[] name, int tracking)
    {
        helper.AddShapeImageTarget(ref success, name, tracking);
    }
    /// <summary>
    /// Recomputes fov and background scale every frame, so a changed screen size or camera setting
    /// is picked up without calling init again.
    /// </summary>
    void updateTracking() {
		float _backgroundScaleX = 0;
		float _backgroundScaleY = 0;
        helper.GetFOV(Screen.width, Screen.height, ref fov, ref _backgroundScaleX, ref _backgroundScaleY);
		Camera.main.fieldOfView = fov * 180 / Mathf.PI;
        backGround.transform.localPosition = new Vector3(0, 0, Camera.main.farClipPlane - 10);
		_backgroundScaleY *= backGround.transform.localPosition.z;
		_backgroundScaleX *= backGround.transform.localPosition.z;
		bgscale = new Vector3(_backgroundScaleX, -_backgroundScaleY, 1);
		backGround.transform.localScale = bgscale;

        int trackingIndex = -1;
        // Buffers the plugin fills: imageResult stays -1 when no frame was produced, and
        // matchResultMark receives the found target names as UTF-8.
        int[] imageCloudResult = new int[10];
        int imageResult = -1;
		int bgwidth = externalTexture.width;
		int bgheight = externalTexture.height;
        byte[] matchResultMark = new byte[1024];
        // Mobile passes a null pixel pointer because the background is drawn from the external
        // textures; other platforms pass a pinned Color32 array so the plugin can write the frame
        // into it.
        if (Application.isMobilePlatform)
        {
            helper.GetMatchResult(IntPtr.Zero, ref bgwidth, ref bgheight, ref imageResult, vmMatrixData, matchResultMark, ref trackingIndex, imageCloudResult);
        }
        else
        {
            Color32[] data = new Color32[externalTexture.width * externalTexture.height];
            // Pinning stops the garbage collector from moving the array while native code writes
            // to it; the handle is freed only after the pixels are copied into the texture.
            GCHandle pixelHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
            helper.GetMatchResult(pixelHandle.AddrOfPinnedObject(), ref bgwidth, ref bgheight, ref imageResult, vmMatrixData, matchResultMark, ref trackingIndex, imageCloudResult);
            bgTexture1.SetPixels32(data);

            bgTexture1.Apply(false);
            backGround.GetComponent<Renderer>().material.mainTexture = bgTexture1;
            pixelHandle.Free();
        }
        // Unused buffer bytes are zero, so the last split entry carries trailing NUL characters
        // along with the final name.
        string matchStr = System.Text.Encoding.UTF8.GetString(matchResultMark);
        char[] charArray = new char[] { ',' };
        string[] markerArray = matchStr.Split(charArray);
        

        // With -1 no frame is available and the background is hidden; any other value shows it.
        if (imageResult == -1)
        {
            backGround.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            backGround.GetComponent<Renderer>().enabled = true;
        }
        Matrix4x4 projectionMatrix = Matrix4x4.identity;


        // Values 0 and 2 rotate the background and the projection by -90 degrees about Z; 0 and 1
        // keep the base scale, while 2 and any other value mirror both axes.
        if (imageResult == 0 || imageResult == 2)
        {
            if (imageResult == 0)
            {
                backGround.transform.localScale = bgscale;
            }
            else {
                backGround.transform.localScale = new Vector3(-bgscale.x, -bgscale.y, 1);
            }
            backGround.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
            Quaternion qua = new Quaternion();
            qua.eulerAngles = new Vector3(0, 0, -90);
            projectionMatrix = Matrix4x4.TRS(new Vector3(0, 0, 0), qua, new Vector3(1.0f, 1.0f, 1.0f));
        }
        else
        {
            if (imageResult == 1)
            {
                backGround.transform.localScale = bgscale;
            }
            else
            {
                backGround.transform.localScale = new Vector3(-bgscale.x, -bgscale.y, 1);
            }
            backGround.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        // Flips the Y axis before the plugin's model-view matrix is applied.
        Matrix4x4 transToRH = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, -1, 1));
        Matrix4x4 resultMatrix = new Matrix4x4();
        // Markerless: when trackingIndex is 1 the camera is placed at the inverse of the adjusted
        // pose from the first matrix; UpdateTracking is always called so VoidARBase can react to a
        // state change.
        if (markerType == VoidARBase.EMarkerType.Markerless)
        {
            if (trackingIndex == 1) {
                Quaternion markerRotation = new Quaternion();
                markerRotation.eulerAngles = new Vector3(-90, 0, 180);
                resultMatrix = Matrix4x4.TRS(new Vector3(0, 0, 0), markerRotation, new Vector3(1.0f, 1.0f, -1.0f));
                Matrix4x4 modelviewMatrix = new Matrix4x4();
                VoidARUtils.getMatrix(0, vmMatrixData, ref modelviewMatrix);
                Matrix4x4 finalPersM = projectionMatrix * transToRH * modelviewMatrix * resultMatrix;
                finalPersM = finalPersM.inverse;
                Vector3 rgPos = VoidARUtils.GetPosition(finalPersM);
                Camera.main.transform.position = rgPos;
                Camera.main.transform.rotation = VoidARUtils.GetRotation(finalPersM);
                Camera.main.transform.localScale = VoidARUtils.GetScale(finalPersM);
                // Only the first successful frame after start or reset moves the markerless
                // parent, using the camera-space point at indices 16 to 18 converted to world
                // space.
                if (isReplaceObject == 1) {
                    isReplaceObject = 0;
                    float posX = (float)vmMatrixData[16];
                    float posY = (float)vmMatrixData[17];
                    float posZ = (float)vmMatrixData[18];
                    Vector4 nowPos = new Vector4(posX,posY,posZ, 1f);
                    nowPos = Camera.main.cameraToWorldMatrix * nowPos;
                    Camera.main.GetComponent<VoidARBase>().Set3DPos(nowPos);
                }
            }
            Camera.main.GetComponent<VoidARBase>().UpdateTracking(trackingIndex);
        }
        else if (markerType == VoidARBase.EMarkerType.MarkerSlam) {
            foreach (KeyValuePair<string, MarkerMap> marker in mMarkers) {
                marker.Value.find = false;
            }
            if (trackingIndex == 1) {
                for (int i = 0; i < markerArray.Length; i++)
                {
                    Matrix4x4 modelviewMatrix = new Matrix4x4();
                    VoidARUtils.getMatrix(0, vmMatrixData, ref modelviewMatrix);
                    foreach (KeyValuePair<string, MarkerMap> marker in mMarkers)
                    {
                        if (String.Equals(marker.Key.Trim(), markerArray[i].Trim()))
                        {
                            if (marker.Value.gameObject != null)
                            {
                                marker.Value.find = true;
                                Quaternion markerRotation = new Quaternion();
                                markerRotation.eulerAngles = new Vector3(-90, 0, 180);
                                resultMatrix = Matrix4x4.TRS(new Vector3(0, 0, 0), markerRotation, new Vector3(1.0f, 1.0f, -1.0f));
                                Matrix4x4 finalPersM = projectionMatrix * transToRH * modelviewMatrix * resultMatrix;
                                finalPersM = finalPersM.inverse;
                                Vector3 rgPos = VoidARUtils.GetPosition(finalPersM);
                                marker.Value.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                                marker.Value.gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
                                marker.Value.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                                Camera.main.transform.position = rgPos;
                                Camera.main.transform.rotation = VoidARUtils.GetRotation(finalPersM);
                                Camera.main.transform.localScale = VoidARUtils.GetScale(finalPersM);
                            }
                            break;
                        }
                    }
                }
            }
            foreach (KeyValuePair<string, MarkerMap> marker in mMarkers)
            {
                marker.Value.marker.SetActive(marker.Value.find);
            }
        }

        else if (markerType == VoidARBase.EMarkerType.Image)
        {
            Quaternion markerRotation = new Quaternion();
            markerRotation.eulerAngles = new Vector3(-90, 0, 0f);
            resultMatrix = Matrix4x4.TRS(new Vector3(0, 0, 1.0f), markerRotation, new Vector3(1.0f, 1.0f, -1.0f));
            bool firstMarker = false;
            Matrix4x4 initMatrix = Matrix4x4.identity;
            
            foreach (KeyValuePair<string, MarkerMap> marker in mMarkers)
            {
                marker.Value.find = false;
            }
            for (int i = 0; i < markerArray.Length; i++) {
                Matrix4x4 modelviewMatrix = new Matrix4x4();
                VoidARUtils.getMatrix(i, vmMatrixData, ref modelviewMatrix);
                foreach (KeyValuePair<string, MarkerMap> marker in mMarkers)
                {
                    if (String.Equals(marker.Key.Trim(), markerArray[i].Trim()))
                    {
                        if (marker.Value.gameObject != null)
                        {
                            marker.Value.find = true;
                            // initMatrix keeps the first target's adjusted pose so later targets
                            // can be expressed in its frame.
                            if (firstMarker == false)
                            {
                                firstMarker = true;

                                modelviewMatrix = projectionMatrix * transToRH * modelviewMatrix * resultMatrix;
                                initMatrix = modelviewMatrix;
                                Matrix4x4 mvm = modelviewMatrix.inverse;
                                Vector3 pos = VoidARUtils.GetPosition(mvm);
                                Camera.main.transform.position = pos;
                                Camera.main.transform.rotation = VoidARUtils.GetRotation(mvm);
                                marker.Value.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                                marker.Value.gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
                            }
                            else
                            {
                                modelviewMatrix = projectionMatrix * transToRH * modelviewMatrix * resultMatrix;
                                modelviewMatrix = initMatrix.inverse * modelviewMatrix;
                                Vector3 pos = VoidARUtils.GetPosition(modelviewMatrix);
                                marker.Value.gameObject.transform.localPosition = pos;
                                marker.Value.gameObject.transform.localRotation = VoidARUtils.GetRotation(modelviewMatrix);
                            }

                            // With the front camera the target's X scale is negated whatever the
                            // orientation value is.
                            if (isFrontCamera)
                            {
                                if (imageResult == 0 || imageResult == 2)
                                {
                                    marker.Value.gameObject.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
                                }
                                else{
                                    marker.Value.gameObject.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
                                }
                            }
                            else
                            {
                                marker.Value.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                            }
                        }
                        break;
                    }
                }
            }
            // Targets not reported this frame are deactivated and reported ones activated.
            foreach (KeyValuePair<string, MarkerMap> marker in mMarkers)
            {
                marker.Value.marker.SetActive(marker.Value.find);
            }
        }
        // After the per-type work the camera's scale is reset: front camera flips Y for
        // orientation values 0 and 2 and X otherwise, and the back camera uses unit scale.
        if (isFrontCamera)
        {
            if (imageResult == 0 || imageResult == 2)
            {
                Camera.main.transform.localScale = new Vector3(1.0f,-1.0f,1.0f);
            }
            else
            {
                Camera.main.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
            }
        }
        else
        {
            Camera.main.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }

	/// <summary>
	/// 读取服务器返回图片信息
	/// </summary>
	/// <returns>The cloud info.</returns>
	/// <param name="url">URL.</param>
	/// <param name="matadata">Matadata.</param>
	/// <param name="name">Name.</param>
	public int getCloudInfo (ref string url, ref string name, ref string matadata)
	{
		char[] charArray = new char[1];
        byte[] urlMark = new byte[1024];
        byte[] nameMark = new byte[1024+180];
        byte[] metaDataMark = new byte[1024];

		int bResult = 1;
	
		url = ""; 
		name = "";
		matadata = "";

        helper.GetNewCloudTarget(ref bResult, urlMark, nameMark, metaDataMark);

        if (bResult == 0)
        {
            url = System.Text.Encoding.UTF8.GetString(urlMark);
            name = System.Text.Encoding.UTF8.GetString(nameMark);
            matadata = System.Text.Encoding.UTF8.GetString(metaDataMark);
			String[] stringArray = url.Split (charArray);
			String[] stringArray1 = name.Split (charArray);
			String[] stringArray2 = matadata.Split (charArray);
			url = stringArray[0];
			name = stringArray1[0];
			matadata = stringArray2 [0];
        }
        return bResult;
	}

    /// <summary>
    /// The plugin takes the cloud flag as an int: 1 for true, 0 for false.
    /// </summary>
    public void setUser(string accessKey, string sercetKey, bool useCloud){
        int isUseCloud = 0;
        if(useCloud){
            isUseCloud = 1;
        }
        helper.SetUser(accessKey, sercetKey, isUseCloud);
    }

    private void useExentsionTracking(bool use) { 
        helper.EnabledExtensionTracking(use);
    }

    /// <summary>
    /// Skips targets whose object has no IMarker, whose url is already registered, or whose data is
    /// empty; a target is added to mMarkers only after it is handed to the helper.
    /// </summary>
    private void addTarget(Image2ImageTarget image2ImageTarget)
    {
        Debug.Log("addTarget");
		IMarker markerLocal = image2ImageTarget.ImageTarget.GetComponent (typeof(IMarker)) as IMarker;
        if (markerLocal != null)
        {
            if (mMarkers.ContainsKey(image2ImageTarget.imageUrl))
            {
                Debug.Log("marker is exist!!!" + image2ImageTarget.imageUrl);
                return;
            }
            if (image2ImageTarget.imagedata.Length != 0) {
                if (image2ImageTarget.type == VoidAR.Image2ImageTarget.targetType.ImageType)
                {
                    Debug.Log("ImageType");
                   helper.AddImageTarget(image2ImageTarget.imageUrl, image2ImageTarget.imagedata, image2ImageTarget.imagewidth, image2ImageTarget.imageheight);
                }
                else {
                    Debug.Log("BinaryType");
                    helper.AddImageBinaryTarget(image2ImageTarget.imageUrl, image2ImageTarget.imagedata, image2ImageTarget.binarySize);
                }
                VoidAR.MarkerMap map = new VoidAR.MarkerMap();
                map.gameObject = image2ImageTarget.ImageTarget;
                map.marker = markerLocal;
                mMarkers.Add(image2ImageTarget.imageUrl, map);
            }
        }
    }

    /// <summary>
    /// FinishAddImageTargets is called once after the whole list, even when the list is empty.
    /// </summary>
    public void addTargets(List<Image2ImageTarget> image2ImageTargets)
    {
        foreach (Image2ImageTarget target in image2ImageTargets)
        {
            addTarget(target);
        }
        helper.FinishAddImageTargets();
    }

    public void saveImageTargetDescriptor(string path) {
        Debug.Log("voidarAPI");
        helper.saveImageTargetDescriptor(path);
    }

    /// <summary>
    /// Destroys the target's object, then removes it from the dictionary and the plugin; an unknown
    /// name makes the dictionary indexer throw KeyNotFoundException before anything is removed.
    /// </summary>
    public void removeTarget(string targetName)
    {
        UnityEngine.Object.DestroyImmediate(mMarkers[targetName].gameObject);
        mMarkers.Remove(targetName);
        helper.RemoveImageTarget(targetName);
    }

    /// <summary>
    /// Sets isReplaceObject so the next tracked frame repositions the markerless parent.
    /// </summary>
    public void startMarkerlessTracking() {
        helper.StartMarkerlessTracking(ref markerlessErrorCode);
        isReplaceObject = 1;
    }

    /// <summary>
    /// Sends -1 to VoidARBase so the markerless content is hidden until tracking reports 1 again.
    /// </summary>
    public void resetMarkerless() {
        helper.ResetMarkerless(ref markerlessErrorCode);
        isReplaceObject = 1;
        Camera.main.GetComponent<VoidARBase>().UpdateTracking(-1);
    }

    public void startProfile() {
        helper.StartProfile();
    }

    public void stopProfile() {
        helper.StopProfile();
    }
    
    /// <summary>
    /// Cdecl signatures let native code call these static methods through function pointers;
    /// MonoPInvokeCallback marks them for ahead-of-time compiled platforms.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
    public delegate void MyDelegate(string str);
    static MyDelegate logCallBack = CallBackFunction; // kept alive: the plugin holds its pointer
    [MonoPInvokeCallback(typeof(MyDelegate))]
    static void CallBackFunction(string str)
    {
        Debug.Log("VoidAR-Plugin:" + str);
    }
    [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
    public delegate void MatchingResultDelegate(int result); 

    /// <summary>
    /// Logs success when the plugin reports 1 and failure for any other value.
    /// </summary>
    [MonoPInvokeCallback(typeof(MatchingResultDelegate))]
    static void ShapeMatchingCallBack(int success) {
        if (success == 1)
        {
            Debug.Log("添加目标 识别成功");
        }
        else {
            Debug.Log("添加目标 识别失败");
        }
    }

} // public class VoidAR end
