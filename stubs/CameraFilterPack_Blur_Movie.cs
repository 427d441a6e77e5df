/*
 * Stand-in for the Camera Filter Pack's Blur_Movie effect: Instance and Play, which blur nothing
 * that is shown.
 */
using UnityEngine;

public class CameraFilterPack_Blur_Movie
{
    static CameraFilterPack_Blur_Movie instance;

    public static CameraFilterPack_Blur_Movie Instance
    {
        get
        {
            if (instance == null) instance = new CameraFilterPack_Blur_Movie();
            return instance;
        }
    }

    public void Play()
    {
    }
}
