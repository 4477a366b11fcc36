using UnityEngine;

/// <summary>
/// A single-player shape's damage, cached by Shapes_Manager.
/// </summary>
public class ShapeTakeDamage : MonoBehaviour
{
}
