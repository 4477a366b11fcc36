using UnityEngine;

/// <summary>
/// A single-player shape's logic, cached by Shapes_Manager.
/// </summary>
public class ShapeLogic : MonoBehaviour
{
}
