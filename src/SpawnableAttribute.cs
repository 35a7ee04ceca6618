using System;

/// <summary>
/// Marks a prefab field whose objects are spawned while racing.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SpawnableAttribute : Attribute
{
}
