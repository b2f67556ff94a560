#if UNITY_ANDROID
using UnityEngine.Android;
#endif

public enum AndroidPermission { NULL, Camera, Files }
public enum AndroidFeature { Camera }
public enum PermissionState { NULL, Accepted, NotAccepted, NotPossible }
