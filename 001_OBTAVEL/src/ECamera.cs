/*
 * Serializable holder pairing a Camera with its guiCamera flag, both set by the constructor.
 */
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;
[System.Serializable]
public class ECamera {
    public Camera camera;
    public bool guiCamera;
    public ECamera(Camera cam, bool gui) {
        this.camera = cam;
        this.guiCamera = gui;
    }
}
