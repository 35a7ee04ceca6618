using UnityEngine;

/// <summary>
/// The object that carries a track's skybox (Skybox_Settings.CurrentDriver).
/// </summary>
public class Skybox_Driver : MonoBehaviour
{
}
