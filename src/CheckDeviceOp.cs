/*
 * Keeps the most recently awakened instance in a static field. The platform property returns
 * Android whatever device is running.
 */
using AlvoDex.Utility;
using UnityEngine;

public class CheckDeviceOp : MonoBehaviour
{
    private static CheckDeviceOp instance;
    public static CheckDeviceOp Instance
    {
        get { return instance;}
        
    }

    void Awake(){
        instance = this;

    }

    public static RuntimePlatform platform{
        get { return RuntimePlatform.Android; }
    }
}
