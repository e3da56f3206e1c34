using System;

// The native VoidAR plugin, as VoidAR calls it.
public interface IVoidARHelper
{
    void Init(int markerType, bool extensionTracking, int trackingMax);
    void GetFOV(int screenWidth, int screenHeight, ref float fov, ref float backgroundScaleX, ref float backgroundScaleY);
    void InitBGTexture(ref int texName1, ref int texName2, ref int width, ref int height);
    bool OpenCamera(int cameraIndex, int width, int height, int format);
    void CloseCamera();
    void StartCapture();
    void StopCapture();
    bool HasNetworkConnection();
    void UnloadResource();
    void Match();
    void Reset();
    int GetTrackingStatus();
    void SetShapeMatchLevel(int level);
    void AddShapeImageTarget(ref int success, byte[] name, int tracking);
    void GetMatchResult(IntPtr pixels, ref int width, ref int height, ref int imageResult, double[] matrices, byte[] names, ref int trackingIndex, int[] cloudResult);
    void GetNewCloudTarget(ref int result, byte[] url, byte[] name, byte[] metadata);
    void SetUser(string accessKey, string secretKey, int useCloud);
    void EnabledExtensionTracking(bool use);
    void AddImageTarget(string url, byte[] data, int width, int height);
    void AddImageBinaryTarget(string url, byte[] data, int size);
    void FinishAddImageTargets();
    void saveImageTargetDescriptor(string path);
    void RemoveImageTarget(string name);
    void StartMarkerlessTracking(ref int errorCode);
    void ResetMarkerless(ref int errorCode);
    void StartProfile();
    void StopProfile();
}
