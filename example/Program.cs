// The start: plays the Unity engine's part for the VoidAR scripts. It builds the scene a Unity
// user would, from the target files in Assets/StreamingAssets under the current folder, then
// sends Awake, Update once a frame and OnDestroy, printing where the camera and markers are.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// A marker standing for one target file.
class Marker : MonoBehaviour, IMarker
{
    public string path;
    public string GetPath() { return path; }
    public void SetActive(bool active) { gameObject.SetActive(active); }
}

static class Program
{
    static void Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: example <Shape|Image|Markerless|MarkerSlam> [frames]");
            return;
        }
        VoidARBase.EMarkerType markerType = Enum.Parse<VoidARBase.EMarkerType>(args[0]);
        int frames = args.Length > 1 ? int.Parse(args[1]) : 3;
        string[] files = Directory.Exists(Application.streamingAssetsPath) ? Directory.GetFiles(Application.streamingAssetsPath) : new string[0];
        Array.Sort(files);

        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        new GameObject("Background").AddComponent<Renderer>().transform.SetParent(camera.transform);

        List<GameObject> markers = new List<GameObject>();
        foreach (string file in files)
        {
            string name = Path.GetFileName(file);
            GameObject marker = new GameObject(name);
            marker.AddComponent<Marker>().path = name.EndsWith(".bin") ? name.Substring(0, name.Length - 4) : name;
            markers.Add(marker);
        }

        VoidARBase ar = camera.AddComponent<VoidARBase>();
        ar.markerType = markerType;
        ar.simultaneousTrackingMax = files.Length;
        if (markerType == VoidARBase.EMarkerType.Markerless)
        {
            ar.markerlessParent = new GameObject("Content");
            new GameObject("Model").transform.SetParent(ar.markerlessParent.transform);
        }

        camera.SendMessage("Awake");
        for (int frame = 1; frame <= frames; frame++)
        {
            camera.SendMessage("Update");
            Console.WriteLine("frame " + frame + ": camera at " + camera.transform.position + " rotation " + camera.transform.rotation);
            foreach (GameObject marker in markers)
            {
                Console.WriteLine("  " + marker.name + ": " + (marker.activeSelf ? "shown" : "hidden") + " at " + marker.transform.position);
            }
            if (ar.markerlessParent)
            {
                GameObject model = ar.markerlessParent.transform.GetChild(0).gameObject;
                Console.WriteLine("  content: " + (model.activeSelf ? "shown" : "hidden") + " at " + ar.markerlessParent.transform.position);
            }
        }
        camera.SendMessage("OnDestroy");
    }
}
