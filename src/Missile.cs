using UnityEngine;

/// <summary>
/// A missile in flight.
/// </summary>
public class Missile : MonoBehaviour
{
}
