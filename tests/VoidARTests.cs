using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using Xunit;

class TestMarker : MonoBehaviour, IMarker
{
    public string path;
    public string GetPath() { return path; }
    public void SetActive(bool active) { gameObject.SetActive(active); }
}

class Content : MonoBehaviour, ITricking
{
    public int state;
    public bool active;
    public void UpdateTracking(int stateCode) { state = stateCode; }
    public void SetActive(bool value) { active = value; }
}

// The scene a Unity user would build, run from a folder of its own whose Assets/StreamingAssets
// holds the target files; what is logged is kept in log.
class Scene : IDisposable
{
    public readonly GameObject camera = new GameObject("Main Camera");
    public readonly GameObject background = new GameObject("Background");
    public readonly VoidARBase ar;
    public readonly StringWriter log = new StringWriter();
    public readonly List<GameObject> objects = new List<GameObject>();
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    readonly string previousFolder = Directory.GetCurrentDirectory();
    readonly TextWriter previousOut = Console.Out, previousError = Console.Error;

    public Scene(VoidARBase.EMarkerType markerType)
    {
        Directory.SetCurrentDirectory(folder);
        Directory.CreateDirectory(Application.streamingAssetsPath);
        Console.SetOut(log);
        Console.SetError(log);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        background.AddComponent<Renderer>().transform.SetParent(camera.transform);
        ar = camera.AddComponent<VoidARBase>();
        ar.markerType = markerType;
        objects.Add(camera);
    }

    public string Write(string file, byte[] bytes)
    {
        File.WriteAllBytes(Path.Combine(Application.streamingAssetsPath, file), bytes);
        return "file://" + Application.streamingAssetsPath + "/" + file;
    }

    public TestMarker Marker(string path)
    {
        GameObject marker = new GameObject(path);
        objects.Add(marker);
        TestMarker component = marker.AddComponent<TestMarker>();
        component.path = path;
        return component;
    }

    public void Awake() { camera.SendMessage("Awake"); }
    public void Update() { camera.SendMessage("Update"); }

    public void Dispose()
    {
        camera.SendMessage("OnDestroy");
        objects.ForEach(UnityEngine.Object.DestroyImmediate);
        Console.SetOut(previousOut);
        Console.SetError(previousError);
        Directory.SetCurrentDirectory(previousFolder);
        Directory.Delete(folder, true);
    }
}

// The jobs, through VoidARBase and VoidAR as a scene joins them, on the plugin's stand-in.
// One class: they share the VoidAR singleton and the plugin, so they run one at a time.
public class VoidARTests
{
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR4nGP4z8AARAwQCgAf7gP9i18U1AAAAABJRU5ErkJggg==");

    [DllImport("libc")]
    static extern int setenv(string name, string value, int overwrite);

    static void Near(float x, float y, float z, Vector3 v)
    {
        Assert.Equal(x, v.x, 0.001);
        Assert.Equal(y, v.y, 0.001);
        Assert.Equal(z, v.z, 0.001);
    }

    [Fact]
    public void AwakeOpensCameraAndSetsTheViewFromThePlugin()
    {
        using Scene scene = new Scene(VoidARBase.EMarkerType.Image);
        scene.Awake();

        // 800 x 480 camera on a wider 1280 x 720 screen: the image fills the width.
        Assert.Equal(2 * Math.Atan(800.0 * 720 / 1280 / 2 / 800) * 180 / Math.PI, Camera.main.fieldOfView, 0.001);
        Near(990, -990 * 480f / 800, 1, scene.background.transform.localScale);
        Assert.True(scene.background.GetComponent<Renderer>().enabled);
        Assert.Contains("VoidAR-Plugin:stand-in: camera open 800x480", scene.log.ToString());
        // The plugin keeps the log callback: it must outlive a collection.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        VoidAR.GetInstance().stopProfile();
        Assert.Contains("VoidAR-Plugin:0 frames profiled", scene.log.ToString());
        Assert.Equal(VoidAR.EState.E_Tracking, VoidAR.GetInstance().state);
    }

    [Fact]
    public void TargetFilesRegisterUnderTheirUrls()
    {
        using Scene scene = new Scene(VoidARBase.EMarkerType.Image);
        string png = scene.Write("a.png", Png);
        string bin = scene.Write("b.bin", new byte[] { 1, 2, 3 });
        scene.Marker("a.png");
        scene.Marker("b");
        scene.Marker("missing.png");
        scene.Awake();

        VoidAR ar = VoidAR.GetInstance();
        Assert.True(ar.isMarkerExist(png));
        Assert.True(ar.isMarkerExist(bin));
        string descriptor = Path.Combine(Application.dataPath, "targets.txt");
        ar.saveImageTargetDescriptor(descriptor);
        Assert.Equal(new[] { png + "\timage\t4", bin + "\tbinary\t3" }, File.ReadAllLines(descriptor));
    }

    [Fact]
    public void ImageTrackingPlacesCameraAndMarkers()
    {
        using Scene scene = new Scene(VoidARBase.EMarkerType.Image);
        scene.ar.simultaneousTrackingMax = 2;
        scene.Write("a.png", Png);
        string url = scene.Write("b.png", Png);
        TestMarker first = scene.Marker("a.png"), second = scene.Marker("b.png");
        scene.Awake();
        first.SetActive(false);
        second.SetActive(false);
        scene.Update();

        Assert.True(first.gameObject.activeSelf && second.gameObject.activeSelf);
        Near(0, 6, 0, Camera.main.transform.position);
        Near(0, 0, 0, first.transform.position);
        Near(1, 0, 0, second.transform.localPosition);
        Color32[] frame = ((Texture2D)scene.background.GetComponent<Renderer>().material.mainTexture).GetPixels32();
        Assert.Equal(800 * 480, frame.Length);
        Assert.Contains(frame, c => c.a == 255);

        VoidAR.GetInstance().removeTarget(url);
        Assert.False(VoidAR.GetInstance().isMarkerExist(url));
        Assert.DoesNotContain(second.gameObject, UnityEngine.Object.FindObjectsOfType(typeof(GameObject)));
        scene.Update();
        Assert.True(first.gameObject.activeSelf);
    }

    [Fact]
    public void MarkerlessTrackingShowsAndPlacesTheContent()
    {
        using Scene scene = new Scene(VoidARBase.EMarkerType.Markerless);
        GameObject parent = new GameObject("Content"), model = new GameObject("Model");
        scene.objects.Add(parent);
        model.transform.SetParent(parent.transform);
        Content content = parent.AddComponent<Content>();
        parent.transform.position = new Vector3(3, 3, 3);
        scene.ar.markerlessParent = parent;
        scene.Awake();
        scene.Update();
        Assert.False(model.activeSelf);

        VoidAR.GetInstance().startMarkerlessTracking();
        scene.Update();
        Assert.True(model.activeSelf);
        Assert.True(content.active);
        Assert.Equal(1, content.state);
        // The start point, 5 ahead of the camera, is the world's origin.
        Near(0, 0, 0, parent.transform.position);

        VoidAR.GetInstance().resetMarkerless();
        Assert.False(model.activeSelf);
        Assert.Equal(-1, content.state);
    }

    [Fact]
    public void MarkerSlamMovesTheCameraToASeenMarker()
    {
        using Scene scene = new Scene(VoidARBase.EMarkerType.MarkerSlam);
        scene.Write("a.png", Png);
        TestMarker marker = scene.Marker("a.png");
        scene.Awake();
        VoidAR.GetInstance().reset();
        scene.Update();
        Assert.False(marker.gameObject.activeSelf);

        VoidAR.GetInstance().match();
        scene.Update();
        Assert.True(marker.gameObject.activeSelf);
        Near(0, -5, 0, Camera.main.transform.position);
    }

    [Fact]
    public void ShapeTargetIsAddedAndTrackedWhileCapturing()
    {
        using Scene scene = new Scene(VoidARBase.EMarkerType.Shape);
        scene.Awake();
        scene.Update();
        VoidAR ar = VoidAR.GetInstance();
        Assert.Equal(0, ar.getTrackStatus());

        int success = 0;
        ar.addCurrentShapeImageTarget(ref success, Encoding.UTF8.GetBytes("shape\0"), 1);
        Assert.Equal(1, success);
        scene.Update();
        Assert.Equal(1, ar.getTrackStatus());

        ar.stopCapture();
        scene.Update();
        Assert.Equal(0, ar.getTrackStatus());
        ar.addCurrentShapeImageTarget(ref success, Encoding.UTF8.GetBytes("other\0"), 1);
        Assert.Equal(0, success);
    }

    [Fact]
    public void CloudTargetsNeedKeysAndAreTracked()
    {
        string cloud = Path.GetTempFileName();
        File.WriteAllText(cloud, "poster\thttps://cloud.test/poster.png\tsome metadata\n");
        setenv("VOIDAR_CLOUD", cloud, 1);
        string url = null, name = null, metadata = null;

        using (Scene scene = new Scene(VoidARBase.EMarkerType.Image))
        {
            scene.ar.is_use_cloud = true;
            scene.Awake();
            Assert.Contains("key error", scene.log.ToString());
            Assert.Equal(1, VoidAR.GetInstance().getCloudInfo(ref url, ref name, ref metadata));
        }

        using (Scene scene = new Scene(VoidARBase.EMarkerType.Image))
        {
            scene.ar.is_use_cloud = true;
            scene.ar.accessKey = "access";
            scene.ar.secretKey = "secret";
            scene.Awake();
            VoidAR ar = VoidAR.GetInstance();
            Assert.True(ar.checkNet());
            Assert.Equal(0, ar.getCloudInfo(ref url, ref name, ref metadata));
            Assert.Equal(("poster", "https://cloud.test/poster.png", "some metadata"), (name, url, metadata));
            Assert.Equal(1, ar.getCloudInfo(ref url, ref name, ref metadata));

            TestMarker marker = scene.Marker("poster");
            marker.SetActive(false);
            ar.addCloudTarget(marker, marker.gameObject);
            scene.Update();
            Assert.True(marker.gameObject.activeSelf);
        }
        File.Delete(cloud);
    }

    [Fact]
    public void StopCaptureHidesTheBackgroundAndOnDestroyUnloads()
    {
        using Scene scene = new Scene(VoidARBase.EMarkerType.Image);
        string url = scene.Write("a.png", Png);
        scene.Marker("a.png");
        scene.Awake();
        scene.Update();
        Renderer background = scene.background.GetComponent<Renderer>();
        Assert.True(background.enabled);

        VoidAR ar = VoidAR.GetInstance();
        ar.stopCapture();
        scene.Update();
        Assert.False(background.enabled);

        scene.camera.SendMessage("OnDestroy");
        Assert.NotSame(ar, VoidAR.GetInstance());
        Assert.False(VoidAR.GetInstance().isMarkerExist(url));
    }
}
