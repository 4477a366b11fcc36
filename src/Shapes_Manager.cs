/*
 * Creates and tracks the shape objects of a level. In a non-multiplayer scene, Awake builds a pool
 * of startShapes shapes, picks each type by weighted chance, and files its components by name in
 * ShapesValues. It then places and activates each shape through SetShape. In the multiplayer scene
 * nothing spawns at Awake; each call to MPInitSpawnShapes adds one shape described by the server
 * and files it by ID in MPShapesTakeDamage. Awake must run first, because it creates the parent
 * objects and finds gameValues_Manager, which SetShape and MPInitSpawnShapes use.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shapes_Manager : MonoBehaviour {

    /// <summary>
    /// Set once in Awake from the active scene name; it decides whether shapes are spawned locally.
    /// </summary>
    private bool isMulti;
    private GameValues_Manager gameValues_Manager;

    [Header("Values")]
    public GameObject Cube;
    public GameObject Pyramid;
    public GameObject IcoSphere;

    public GameObject MPCube;
    public GameObject MPPyramid;
    public GameObject MPIcoSphere;

    /// <summary>
    /// Number of shapes the single-player pool creates; at 0 the loops do nothing and no shape
    /// appears.
    /// </summary>
    public int startShapes;

    private GameObject[] Cubes;
    private GameObject[] Pyramids;
    private GameObject[] IcoSpheres;

    /// <summary>
    /// Created in Awake; MPInitSpawnShapes parents its shapes under these.
    /// </summary>
    private GameObject CubesParent;
    private GameObject PyramidsParent;
    private GameObject IcoSpheresParent;

    /// <summary>
    /// Keyed by object name such as "Cube_0"; Add throws on a repeated key, and the per-type
    /// counters keep names unique within one pool build.
    /// </summary>
    public Dictionary<string, ShapeValues> ShapesValues = new Dictionary<string, ShapeValues>();
    /// <summary>
    /// Keyed by the server ID turned into a string, so each ID can be added only once.
    /// </summary>
    public Dictionary<string, MPShapeTakeDamage> MPShapesTakeDamage = new Dictionary<string, MPShapeTakeDamage>();

    /// <summary>
    /// Chance weights for each type; InitSpawnShapes stacks them into cumulative thresholds.
    /// </summary>
    private float possibilityCube = 0.60f;
    private float possibilityPyramid = 0.25f;
    private float possibilityIcoSphere = 0.15f;

    private void Awake() {
        CubesParent = new GameObject("Cubes Parent");
        PyramidsParent = new GameObject("Pyramids Parent");
        IcoSpheresParent = new GameObject("IcoSpheres Parent");

        // Exact, case-sensitive match on the scene name.
        isMulti = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("MultiplayerScene");
        gameValues_Manager = GameObject.FindWithTag("GameValues_Manager").GetComponent<GameValues_Manager>();

        if (!isMulti) {
            InitSpawnShapes();
        }
        else {
        }
    }

    private void InitSpawnShapes() {
        // Cumulative thresholds give a=0.60, b=0.85, c=1.00. For example, a random value of 0.70
        // is at least a and below b, so it spawns a pyramid.
        float a = possibilityCube;
        float b = possibilityCube + possibilityPyramid;
        float c = possibilityCube + possibilityPyramid + possibilityIcoSphere;

        if (c != 1.00f) {
            Debug.LogError("Possibilities sum is wrong! Set Possibitilies again!");
            // Debug.Break pauses the editor, but the rest of this method still runs.
            Debug.Break();
        }

        GameObject CubesParent = new GameObject("Cubes Parent");
        GameObject PyramidsParent = new GameObject("Pyramids Parent");
        GameObject IcoSpheresParent = new GameObject("IcoSpheres Parent");

        // Slot i holds the shape made on pass i, so the second loop can place every shape after
        // all are created.
        GameObject[] instantiatedShapes = new GameObject[startShapes];

        int cubesCount = 0;
        int pyramidsCount = 0;
        int IcoSpheresCount = 0;

        for (int i = 0; i < startShapes; i++) {
            float random = UnityEngine.Random.value;

            if (random < a) {
                // Spawned high at y 100 and hidden at once, so it takes no part until SetShape
                // positions it.
                GameObject _cube = Instantiate(Cube, new Vector3(0, 100, 0), Quaternion.identity);
                _cube.name = "Cube_" + cubesCount;
                _cube.transform.SetParent(CubesParent.transform);
                _cube.SetActive(false);

                ShapeValues _shapeValues = new ShapeValues();
                _shapeValues.shapeLogic = _cube.GetComponent<ShapeLogic>();
                _shapeValues.shapeTakeDamage = _cube.GetComponent<ShapeTakeDamage>();
                ShapesValues.Add(_cube.name, _shapeValues);

                instantiatedShapes[i] = _cube;
                cubesCount++;
            }
            else if (random >= a && random < b) {
                GameObject _pyramid = Instantiate(Pyramid, new Vector3(0, 100, 0), Quaternion.identity);
                _pyramid.name = "Pyramid_" + pyramidsCount;
                _pyramid.transform.SetParent(PyramidsParent.transform);
                _pyramid.SetActive(false);

                ShapeValues _shapeValues = new ShapeValues();
                _shapeValues.shapeLogic = _pyramid.GetComponent<ShapeLogic>();
                _shapeValues.shapeTakeDamage = _pyramid.GetComponent<ShapeTakeDamage>();
                ShapesValues.Add(_pyramid.name, _shapeValues);

                instantiatedShapes[i] = _pyramid;
                pyramidsCount++;
            }
            else if (random >= b && random < c) {
                GameObject _icoSphere = Instantiate(IcoSphere, new Vector3(0, 100, 0), Quaternion.identity);
                _icoSphere.name = "IcoSphere_" + IcoSpheresCount;
                _icoSphere.transform.SetParent(IcoSpheresParent.transform);
                _icoSphere.SetActive(false);

                ShapeValues _shapeValues = new ShapeValues();
                _shapeValues.shapeLogic = _icoSphere.GetComponent<ShapeLogic>();
                _shapeValues.shapeTakeDamage = _icoSphere.GetComponent<ShapeTakeDamage>();
                ShapesValues.Add(_icoSphere.name, _shapeValues);

                instantiatedShapes[i] = _icoSphere;
                IcoSpheresCount++;
            }
        }

        // Shapes are activated one by one, so shapes placed earlier can block later spots if their
        // layer is in spawnMask.
        for (int i = 0; i < startShapes; i++) {
            SetShape(instantiatedShapes[i]);
        }
    }

    /// <summary>
    /// Picks x and z uniformly within plus or minus the level bounds, at the fixed spawn height,
    /// and retries until the box check finds nothing.
    /// </summary>
    public void SetShape(GameObject shape) {
        do {
            float x = Random.Range(-gameValues_Manager.ReturnLevelBounds().x, gameValues_Manager.ReturnLevelBounds().x);
            float z = Random.Range(-gameValues_Manager.ReturnLevelBounds().z, gameValues_Manager.ReturnLevelBounds().z);
            shape.transform.position = new Vector3(x, gameValues_Manager.heightSpawn, z);


            // Each attempt tests a 6×6×6 box (half-extents 3) around the candidate spot against
            // spawnMask, triggers included. On a hit it retries in this loop with no limit, so a
            // level with no free spot never returns.
        } while (Physics.CheckBox(shape.transform.position, Vector3.one*3f, Quaternion.identity, gameValues_Manager.spawnMask, QueryTriggerInteraction.Collide));
        // Shown only after a free position is found.
        shape.SetActive(true);
    }

    /// <summary>
    /// Each call adds one shape of the server's type; any other type value creates nothing.
    /// </summary>
    public void MPInitSpawnShapes(ServerShape serverShape) {
        Shapes shapeType = serverShape.shapeType;
        if (shapeType == Shapes.Cube) {

            GameObject _Cube = Instantiate(MPCube);
            // Concatenating with string.Empty turns the numeric or other ID into the name string.
            _Cube.name = serverShape.ID + string.Empty;
            _Cube.transform.SetParent(CubesParent.transform);

            // Add throws if a shape with this ID is already registered.
            MPShapesTakeDamage.Add(_Cube.name, _Cube.GetComponent<MPShapeTakeDamage>());

            // Set before InitSetPosition runs, so the component has its server data at that point.
            MPShapesTakeDamage[_Cube.name].serverShape = serverShape;
            MPShapesTakeDamage[_Cube.name].InitSetPosition();
        }
        else if (shapeType == Shapes.Pyramid) {
            GameObject _Pyramid = Instantiate(MPPyramid);
            _Pyramid.name = serverShape.ID + string.Empty;
            _Pyramid.transform.SetParent(PyramidsParent.transform);

            MPShapesTakeDamage.Add(_Pyramid.name, _Pyramid.GetComponent<MPShapeTakeDamage>());

            MPShapesTakeDamage[_Pyramid.name].serverShape = serverShape;
            MPShapesTakeDamage[_Pyramid.name].InitSetPosition();
        }
        else if (shapeType == Shapes.IcoSphere) {
            GameObject _IcoSphere = Instantiate(MPIcoSphere);
            _IcoSphere.name = serverShape.ID + string.Empty;
            _IcoSphere.transform.SetParent(IcoSpheresParent.transform);

            MPShapesTakeDamage.Add(_IcoSphere.name, _IcoSphere.GetComponent<MPShapeTakeDamage>());

            MPShapesTakeDamage[_IcoSphere.name].serverShape = serverShape;
            MPShapesTakeDamage[_IcoSphere.name].InitSetPosition();
        }
    }
}

/// <summary>
/// Holds the two components of one single-player shape, so code can find them by name without
/// calling GetComponent again.
/// </summary>
public class ShapeValues {
    public ShapeLogic shapeLogic;
    public ShapeTakeDamage shapeTakeDamage;
}
