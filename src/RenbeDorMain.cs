using UnityEngine;

/// <summary>
/// The object that the IMGUI panels (popup message, full-screen ad, banner, screenshot share) are added
/// to and remove themselves from.
/// </summary>
public class RenbeDorMain : MonoBehaviour
{
    public static RenbeDorMain Instance;

    void Awake()
    {
        Instance = this;
    }
}
