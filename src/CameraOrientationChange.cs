/*
 * A UnityEvent whose listeners receive a camera orientation and a flag.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class CameraOrientationChange : UnityEvent<CameraControlOrientations, bool> { }
