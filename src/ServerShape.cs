/// <summary>
/// The shape types, in the order of the server's SHAPE.TYPE numbers.
/// </summary>
public enum Shapes
{
	Cube,
	Pyramid,
	IcoSphere
}

/// <summary>
/// A shape as the server has it.
/// </summary>
public class ServerShape
{
	public int ID;

	public Shapes shapeType;

	public float x;

	public float z;

	public float healthPercent;
}
