using System;
using System.Runtime.InteropServices;

// Binds the native VoidAR plugin, one extern a member.
public class VoidARDefaultHelper : IVoidARHelper
{
#if UNITY_IOS && !UNITY_EDITOR
    const string Lib = "__Internal";
#else
    const string Lib = "VoidAR";
#endif

    public void SetDebugLog(IntPtr logFunc) { Native.SetDebugLog(logFunc); }
    public void Init(int markerType, bool extensionTracking, int trackingMax) { Native.Init(markerType, extensionTracking, trackingMax); }
    public void GetFOV(int screenWidth, int screenHeight, ref float fov, ref float backgroundScaleX, ref float backgroundScaleY) { Native.GetFOV(screenWidth, screenHeight, ref fov, ref backgroundScaleX, ref backgroundScaleY); }
    public void InitBGTexture(ref int texName1, ref int texName2, ref int width, ref int height) { Native.InitBGTexture(ref texName1, ref texName2, ref width, ref height); }
    public bool OpenCamera(int cameraIndex, int width, int height, int format) { return Native.OpenCamera(cameraIndex, width, height, format); }
    public void CloseCamera() { Native.CloseCamera(); }
    public void StartCapture() { Native.StartCapture(); }
    public void StopCapture() { Native.StopCapture(); }
    public bool HasNetworkConnection() { return Native.HasNetworkConnection(); }
    public void UnloadResource() { Native.UnloadResource(); }
    public void Match() { Native.Match(); }
    public void Reset() { Native.Reset(); }
    public int GetTrackingStatus() { return Native.GetTrackingStatus(); }
    public void SetShapeMatchLevel(int level) { Native.SetShapeMatchLevel(level); }
    public void AddShapeImageTarget(ref int success, byte[] name, int tracking) { Native.AddShapeImageTarget(ref success, name, tracking); }
    public void GetMatchResult(IntPtr pixels, ref int width, ref int height, ref int imageResult, double[] matrices, byte[] names, ref int trackingIndex, int[] cloudResult) { Native.GetMatchResult(pixels, ref width, ref height, ref imageResult, matrices, names, ref trackingIndex, cloudResult); }
    public void GetNewCloudTarget(ref int result, byte[] url, byte[] name, byte[] metadata) { Native.GetNewCloudTarget(ref result, url, name, metadata); }
    public void SetUser(string accessKey, string secretKey, int useCloud) { Native.SetUser(accessKey, secretKey, useCloud); }
    public void EnabledExtensionTracking(bool use) { Native.EnabledExtensionTracking(use); }
    public void AddImageTarget(string url, byte[] data, int width, int height) { Native.AddImageTarget(url, data, width, height); }
    public void AddImageBinaryTarget(string url, byte[] data, int size) { Native.AddImageBinaryTarget(url, data, size); }
    public void FinishAddImageTargets() { Native.FinishAddImageTargets(); }
    public void saveImageTargetDescriptor(string path) { Native.saveImageTargetDescriptor(path); }
    public void RemoveImageTarget(string name) { Native.RemoveImageTarget(name); }
    public void StartMarkerlessTracking(ref int errorCode) { Native.StartMarkerlessTracking(ref errorCode); }
    public void ResetMarkerless(ref int errorCode) { Native.ResetMarkerless(ref errorCode); }
    public void StartProfile() { Native.StartProfile(); }
    public void StopProfile() { Native.StopProfile(); }

    static class Native
    {
        [DllImport(Lib)] public static extern void SetDebugLog(IntPtr logFunc);
        [DllImport(Lib)] public static extern void Init(int markerType, bool extensionTracking, int trackingMax);
        [DllImport(Lib)] public static extern void GetFOV(int screenWidth, int screenHeight, ref float fov, ref float backgroundScaleX, ref float backgroundScaleY);
        [DllImport(Lib)] public static extern void InitBGTexture(ref int texName1, ref int texName2, ref int width, ref int height);
        [DllImport(Lib)] public static extern bool OpenCamera(int cameraIndex, int width, int height, int format);
        [DllImport(Lib)] public static extern void CloseCamera();
        [DllImport(Lib)] public static extern void StartCapture();
        [DllImport(Lib)] public static extern void StopCapture();
        [DllImport(Lib)] public static extern bool HasNetworkConnection();
        [DllImport(Lib)] public static extern void UnloadResource();
        [DllImport(Lib)] public static extern void Match();
        [DllImport(Lib)] public static extern void Reset();
        [DllImport(Lib)] public static extern int GetTrackingStatus();
        [DllImport(Lib)] public static extern void SetShapeMatchLevel(int level);
        [DllImport(Lib)] public static extern void AddShapeImageTarget(ref int success, byte[] name, int tracking);
        [DllImport(Lib)] public static extern void GetMatchResult(IntPtr pixels, ref int width, ref int height, ref int imageResult, double[] matrices, byte[] names, ref int trackingIndex, int[] cloudResult);
        [DllImport(Lib)] public static extern void GetNewCloudTarget(ref int result, byte[] url, byte[] name, byte[] metadata);
        [DllImport(Lib)] public static extern void SetUser(string accessKey, string secretKey, int useCloud);
        [DllImport(Lib)] public static extern void EnabledExtensionTracking(bool use);
        [DllImport(Lib)] public static extern void AddImageTarget(string url, byte[] data, int width, int height);
        [DllImport(Lib)] public static extern void AddImageBinaryTarget(string url, byte[] data, int size);
        [DllImport(Lib)] public static extern void FinishAddImageTargets();
        [DllImport(Lib)] public static extern void saveImageTargetDescriptor(string path);
        [DllImport(Lib)] public static extern void RemoveImageTarget(string name);
        [DllImport(Lib)] public static extern void StartMarkerlessTracking(ref int errorCode);
        [DllImport(Lib)] public static extern void ResetMarkerless(ref int errorCode);
        [DllImport(Lib)] public static extern void StartProfile();
        [DllImport(Lib)] public static extern void StopProfile();
    }
}
