/*
 * Loads a saved project of 2D physics objects, rebuilds it in the scene for editing, and switches
 * between editing and running the simulation. Start reads the project file into the json list and
 * calls Reset, which instantiates one prefab per record and then empties the list. StartPhysics
 * records every "Object"-tagged scene object back into json, starts their physics and overwrites
 * the project file. A later Reset destroys those objects and respawns the recorded snapshot, so
 * json only holds records between a load or snapshot and the next Reset. While physics is true,
 * Update drives Time.timeScale from the speed slider and the pause multiplier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.IO;
using Newtonsoft.Json.Linq;

/// <summary>
/// StartPhysics and Reset fetch Edit and Settings through transform.GetComponent, so those
/// components must sit on the same GameObject as this one or those calls fail on a null result.
/// </summary>
public class Manager : MonoBehaviour
{

    // This script is main, it lets you edit, start, pause, stop and save projects. Sorry it's so messy / confusing.

    public bool physics;
    /// <summary>
    /// Filled by StartPhysics from FindGameObjectsWithTag("Object"). Reset destroys every entry, so
    /// this array is also the list of objects removed when the simulation stops.
    /// </summary>
    public GameObject[] physicsObjects;
    /// <summary>
    /// Records waiting to be spawned or saved. Start and StartPhysics fill it, and Reset consumes
    /// it and clears it.
    /// </summary>
    [SerializeField]
    public SerializableList<Object> json;
    /// <summary>
    /// Templates used by Reset. Before Instantiate copies a prefab, its component fields are
    /// overwritten with a record's values, and for most types they are set back to fixed defaults
    /// afterwards.
    /// </summary>
    public GameObject hingeJoint;
    public GameObject fixedJoint;
    public GameObject square;
    public GameObject circle;
    public GameObject missile;
    public GameObject TNT;
    public GameObject orangeCar;
    public GameObject whiteCar;
    public GameObject blackCar;
    public GameObject portal;
    public GameObject speedChanger;
    /// <summary>
    /// Shown while editing and hidden while simulating. Reset and StartPhysics always put editingUI
    /// and simulationUI in opposite states.
    /// </summary>
    public GameObject editingUI;
    public GameObject simulationUI;
    /// <summary>
    /// Only the alpha is switched, 1 while editing and 0 while simulating. Its interactable and
    /// blocksRaycasts settings are left as they are.
    /// </summary>
    public CanvasGroup settingUI;
    public Sprite pause;
    public Sprite play;
    /// <summary>
    /// Update swaps this image between the play and pause sprites every frame, based on the paused
    /// field.
    /// </summary>
    public Image pauseButton;
    /// <summary>
    /// While physics is true, this value times paused becomes Time.timeScale every frame. For
    /// example, a value of 0.5 runs the simulation at half speed.
    /// </summary>
    public Slider playbackSpeed;
    /// <summary>
    /// Holds the full text of settings/project.txt, which is used as a file name under the projects
    /// folder for both loading and saving. Any trailing newline in that text becomes part of the
    /// path.
    /// </summary>
    public string projectDirectory;
    /// <summary>
    /// FadeMenu fires this animator's "fade" trigger one second before the scene change.
    /// </summary>
    public Animator fade;

    void Start()
    {
        // The selected project comes from this text file, so the file must exist under
        // persistentDataPath before the scene starts, or the StreamReader constructor throws.
        StreamReader reader = new StreamReader(Application.persistentDataPath + "/settings/project.txt");
        projectDirectory = reader.ReadToEnd();
        reader.Close();
        using StreamReader reader2 = new StreamReader(Application.persistentDataPath + "/projects/" + projectDirectory);
        JObject data = JObject.Parse(reader2.ReadToEnd());
        Debug.Log(Application.persistentDataPath + "/" + projectDirectory);
        Debug.Log(data["objects"]);
        reader2.Close();
        // If "objects" is missing, the indexer returns null and the foreach throws, so Start stops
        // before Reset runs.
        foreach(JObject x in data["objects"])
        {
            Object storedObject = new Object();
            // type decides which prefab Reset spawns. A value that matches none of Reset's names
            // stays in json but spawns nothing.
            storedObject.type = x.GetValue("type").ToString();
            // Every entry must carry every key read here. GetValue returns null for a missing key,
            // so the ToString call then throws. Each value is turned into text and parsed again
            // with float.Parse or bool.Parse.
            storedObject.x = float.Parse(x.GetValue("x").ToString());
            storedObject.y = float.Parse(x.GetValue("y").ToString());
            storedObject.rotation = float.Parse(x.GetValue("rotation").ToString());
            storedObject.width = float.Parse(x.GetValue("width").ToString());
            storedObject.height = float.Parse(x.GetValue("height").ToString());
            storedObject.size = float.Parse(x.GetValue("size").ToString());
            storedObject.mass = float.Parse(x.GetValue("mass").ToString());
            storedObject.gravity = float.Parse(x.GetValue("gravity").ToString());
            storedObject.collision = bool.Parse(x.GetValue("collision").ToString());
            storedObject.force = float.Parse(x.GetValue("force").ToString());
            storedObject.radius = float.Parse(x.GetValue("radius").ToString());
            storedObject.destoryOnExplosion = bool.Parse(x.GetValue("destoryOnExplosion").ToString());
            storedObject.explodeOnGround = bool.Parse(x.GetValue("explodeOnGround").ToString());
            storedObject.interactWithExplosives = bool.Parse(x.GetValue("interactWithExplosives").ToString());
            storedObject.delay = float.Parse(x.GetValue("delay").ToString());
            storedObject.thrust1 = float.Parse(x.GetValue("thrust1").ToString());
            storedObject.thrust2 = float.Parse(x.GetValue("thrust2").ToString());
            storedObject.speed = float.Parse(x.GetValue("speed").ToString());
            // mode is kept as text and passed straight to the speed changer prefab in Reset.
            storedObject.mode = x.GetValue("mode").ToString();
            storedObject.x1 = float.Parse(x.GetValue("x1").ToString());
            storedObject.y1 = float.Parse(x.GetValue("y1").ToString());
            storedObject.x2 = float.Parse(x.GetValue("x2").ToString());
            storedObject.y2 = float.Parse(x.GetValue("y2").ToString());
            storedObject.rotation1 = float.Parse(x.GetValue("rotation1").ToString());
            storedObject.rotation2 = float.Parse(x.GetValue("rotation2").ToString());
            storedObject.width1 = float.Parse(x.GetValue("width1").ToString());
            storedObject.height1 = float.Parse(x.GetValue("height1").ToString());
            storedObject.width2 = float.Parse(x.GetValue("width2").ToString());
            storedObject.height2 = float.Parse(x.GetValue("height2").ToString());
            storedObject.gravity1 = float.Parse(x.GetValue("gravity1").ToString());
            storedObject.gravity2 = float.Parse(x.GetValue("gravity2").ToString());
            storedObject.gravityMult = float.Parse(x.GetValue("gravityMult").ToString());
            storedObject.frictionMult = float.Parse(x.GetValue("frictionMult").ToString());
            storedObject.bouncinessMult = float.Parse(x.GetValue("bouncinessMult").ToString());
            storedObject.friction = float.Parse(x.GetValue("friction").ToString());
            storedObject.bounciness = float.Parse(x.GetValue("bounciness").ToString());
            storedObject.cameraLocationX = float.Parse(x.GetValue("cameraLocationX").ToString());
            storedObject.cameraLocationY = float.Parse(x.GetValue("cameraLocationY").ToString());
            storedObject.cameraLocationZ = float.Parse(x.GetValue("cameraLocationZ").ToString());
            storedObject.cameraSize = float.Parse(x.GetValue("cameraSize").ToString());
            // Records only pile up in json here; nothing appears in the scene until Reset(true)
            // below spawns them.
            json.objects.Add(storedObject);
        }
        // Spawns every loaded record, applies the settings record with the camera flag set, then
        // empties json. For example, a file with two squares and one settings entry leaves three
        // records in json here and none after the call.
        Reset(true);
    }

    /// <summary>
    /// Called when play starts, and the order of steps matters. json is emptied first so the
    /// snapshot holds only the current scene, and each object's values are recorded before its own
    /// StartPhysics runs. The settings record is appended last, and then the whole list overwrites
    /// the project file. The snapshot left in json is what Reset later respawns.
    /// </summary>
    public void StartPhysics()
    {
        // Clears the json dictionary
        json.objects.Clear();

        // Sets physics boolean to true
        physics = true;

        // Disables selected object
        transform.GetComponent<Edit>().selectedItem = null;

        // Disables editing UI and enables simulation UI
        editingUI.SetActive(false);
        simulationUI.SetActive(true);
        settingUI.alpha = 0;

        // Returns all the objects with the tag "Object" to the physicsObjects array
        physicsObjects = GameObject.FindGameObjectsWithTag("Object");

        // Loops thru the physicsObjects array and enables their scripts
        foreach(GameObject x in physicsObjects)
        {


            // Each component check is a separate if rather than an else-if. An object that carries
            // several of these components is handled once per component and can add several
            // records.
            if(x.GetComponent<FixedJointController>() != null)
            {
                try
                {
                    // Joint records keep only the type and the two joint coordinates. Every other
                    // field of the record stays at the Object class default.
                    FixedJointController metaData = x.GetComponent<FixedJointController>();
                    Object newObject = new Object();
                    newObject.type = metaData.type;
                    newObject.x1 = metaData.jointCords1.x;
                    newObject.y1 = metaData.jointCords1.y;
                    newObject.x2 = metaData.jointCords2.x;
                    newObject.y2 = metaData.jointCords2.y;
                    metaData.StartPhysics();
                    json.objects.Add(newObject);
                }
                catch
                {
                    // A failing joint is destroyed here. A failure in the shape, explosive, car,
                    // speed changer and portal branches below only prints and leaves the object in
                    // place.
                    Destroy(x);
                    print("Component not working/dosen't exist");
                }
            }
            // These objects are started, but this branch adds no record for them.
            if (x.GetComponent<Joint>() != null)
            {
                try
                {
                    x.GetComponent<Joint>().StartPhysics();
                }
                catch
                {
                    Destroy(x);
                    print("Component not working/dosen't exist");
                }
            }
            // In this branch and the ones below, metaData.StartPhysics runs before
            // json.objects.Add. If it throws, the record is not saved and the catch only prints.
            if (x.GetComponent<Square>() != null)
            {
                try
                {
                    Square metaData = x.GetComponent<Square>();
                    Object newObject = new Object();
                    // The type strings written here must match the names Reset compares against,
                    // such as "square", "circle", "tnt", "missile", "speedChanger" and "portal".
                    newObject.type = "square";
                    newObject.x = metaData.xCord;
                    newObject.y = metaData.yCord;
                    newObject.rotation = metaData.rotation;
                    newObject.width = metaData.width;
                    newObject.height = metaData.height;
                    newObject.gravity = metaData.gravity;
                    newObject.mass = metaData.mass;
                    newObject.friction = metaData.friction;
                    newObject.bounciness = metaData.bounciness;
                    newObject.collision = metaData.collision;
                    newObject.interactWithExplosives = metaData.interactWithExplosives;
                    metaData.StartPhysics();
                    json.objects.Add(newObject);
                }
                catch
                {
                    print("Component not working/dosen't exist");
                }

            }
            if (x.GetComponent<Circle>() != null)
            {
                try
                {
                    Circle metaData = x.GetComponent<Circle>();
                    Object newObject = new Object();
                    newObject.type = "circle";
                    newObject.x = metaData.xCord;
                    newObject.y = metaData.yCord;
                    newObject.rotation = metaData.rotation;
                    newObject.size = metaData.size;
                    newObject.gravity = metaData.gravity;
                    newObject.mass = metaData.mass;
                    newObject.friction = metaData.friction;
                    newObject.bounciness = metaData.bounciness;
                    newObject.collision = metaData.collision;
                    newObject.interactWithExplosives = metaData.interactWithExplosives;
                    metaData.StartPhysics();
                    json.objects.Add(newObject);
                }
                catch
                {
                    print("Component not working/dosen't exist");
                }

            }
            if (x.GetComponent<TNT>() != null)
            {
                try
                {
                    TNT metaData = x.GetComponent<TNT>();
                    Object newObject = new Object();
                    // TNT records set no collision or interactWithExplosives value, so those
                    // fields stay at the Object default in the saved file.
                    newObject.type = "tnt";
                    newObject.x = metaData.xCord;
                    newObject.y = metaData.yCord;
                    newObject.rotation = metaData.rotation;
                    newObject.size = metaData.size;
                    newObject.gravity = metaData.gravity;
                    newObject.mass = metaData.mass;
                    newObject.friction = metaData.friction;
                    newObject.bounciness = metaData.bounciness;
                    newObject.force = metaData.force;
                    newObject.radius = metaData.radius;
                    newObject.explodeOnGround = metaData.explodeOnGround;
                    newObject.destoryOnExplosion = metaData.destoryOnExplosion;
                    metaData.StartPhysics();
                    json.objects.Add(newObject);
                }
                catch
                {
                    print("Component not working/dosen't exist");
                }

            }
            // Missile records save delay and both thrust values, and Reset writes them back. After
            // each spawn the prefab returns to delay 5 and thrust 200 for both.
            if (x.GetComponent<Missile>() != null)
            {
                try
                {
                    Missile metaData = x.GetComponent<Missile>();
                    Object newObject = new Object();
                    newObject.type = "missile";
                    newObject.x = metaData.xCord;
                    newObject.y = metaData.yCord;
                    newObject.rotation = metaData.rotation;
                    newObject.size = metaData.size;
                    newObject.gravity = metaData.gravity;
                    newObject.mass = metaData.mass;
                    newObject.collision = metaData.collision;
                    newObject.delay = metaData.delay;
                    newObject.friction = metaData.friction;
                    newObject.bounciness = metaData.bounciness;
                    newObject.thrust1 = metaData.thrust1;
                    newObject.thrust2 = metaData.thrust2;
                    newObject.interactWithExplosives = metaData.interactWithExplosives;
                    metaData.StartPhysics();
                    json.objects.Add(newObject);
                }
                catch
                {
                    print("Component not working/dosen't exist");
                }

            }
            if (x.GetComponent<Car>() != null)
            {
                try
                {
                    Car metaData = x.GetComponent<Car>();
                    Object newObject = new Object();
                    // The car's own type string is saved. Reset recognises only "orangeCar",
                    // "whiteCar" and "blackCar", so any other value is written to the file but not
                    // respawned.
                    newObject.type = metaData.type;
                    newObject.x = metaData.xCord;
                    newObject.y = metaData.yCord;
                    newObject.rotation = metaData.rotation;
                    newObject.size = metaData.size;
                    newObject.gravity = metaData.gravity;
                    newObject.mass = metaData.mass;
                    newObject.friction = metaData.friction;
                    newObject.bounciness = metaData.bounciness;
                    newObject.speed = metaData.speed;
                    newObject.interactWithExplosives = metaData.interactWithExplosives;
                    metaData.StartPhysics();
                    json.objects.Add(newObject);
                }
                catch
                {
                    print("Component not working/dosen't exist");
                }

            }
            // Speed changer records keep only position, size, rotation, speed and mode. Mass,
            // gravity and friction stay at the defaults.
            if (x.GetComponent<ChangeSpeed>() != null)
            {
                try
                {
                    ChangeSpeed metaData = x.GetComponent<ChangeSpeed>();
                    Object newObject = new Object();
                    newObject.type = "speedChanger";
                    newObject.x = metaData.xCord;
                    newObject.y = metaData.yCord;
                    newObject.rotation = metaData.rotation;
                    newObject.width = metaData.width;
                    newObject.height = metaData.height;
                    newObject.speed = metaData.speed;
                    newObject.mode = metaData.mode;
                    metaData.StartPhysics();
                    json.objects.Add(newObject);
                }
                catch
                {
                    print("Component not working/dosen't exist");
                }

            }
            // Portal components are only started here. Portal positions are saved through the
            // PortalController branch below.
            if (x.GetComponent<Portal>() != null)
            {
                try
                {
                    x.GetComponent<Portal>().StartPhysics();
                }
                catch
                {
                    print("Component not working/dosen't exist");
                }



            }
            // Both ends of a portal pair are saved in the numbered fields. Unlike the other
            // branches, no StartPhysics is called on the PortalController here.
            if (x.GetComponent<PortalController>() != null)
            {
                try
                {
                    PortalController metaData = x.GetComponent<PortalController>();
                    Object newObject = new Object();
                    newObject.type = "portal";
                    newObject.x1 = metaData.xCord1;
                    newObject.y1 = metaData.yCord1;
                    newObject.width1 = metaData.width1;
                    newObject.height1 = metaData.height1;
                    newObject.rotation1 = metaData.rotation1;
                    newObject.gravity1 = metaData.gravity1;
                    newObject.x2 = metaData.xCord2;
                    newObject.y2 = metaData.yCord2;
                    newObject.width2 = metaData.width2;
                    newObject.height2 = metaData.height2;
                    newObject.rotation2 = metaData.rotation2;
                    newObject.gravity2 = metaData.gravity2;
                    json.objects.Add(newObject);
                }
                catch
                {
                    print("Component not working/dosen't exist");
                }

            }

        }

        // Settings is read from this GameObject rather than from the tagged objects. Its record
        // goes after all object records, so Reset applies it after spawning them.
        Settings metaData2 = transform.GetComponent<Settings>();
        Object newObject2 = new Object();
        newObject2.type = "settings";
        newObject2.gravityMult = metaData2.gravityMult;
        newObject2.frictionMult = metaData2.frictionMult;
        newObject2.bouncinessMult = metaData2.bouncinessMult;
        newObject2.cameraLocationX = metaData2.cameraLocationX;
        newObject2.cameraLocationY = metaData2.cameraLocationY;
        newObject2.cameraLocationZ = metaData2.cameraLocationZ;
        newObject2.cameraSize = metaData2.cameraSize;
        json.objects.Add(newObject2);

        // JsonUtility writes json as {"objects":[...]} with the public fields of each record,
        // which is the layout Start parses.
        Debug.Log(JsonUtility.ToJson(json));
        Debug.Log(Application.persistentDataPath + "/projects/" + projectDirectory);


        // The whole project file is overwritten on every play, so it always holds the scene as it
        // stood when play was pressed.
        File.WriteAllText(Application.persistentDataPath + "/projects/" + projectDirectory, JsonUtility.ToJson(json));



    }

    /// <summary>
    /// JsonUtility does not serialize a bare List at the top level, so the list sits in this
    /// serializable wrapper. The field name objects becomes the "objects" key that Start reads.
    /// </summary>
    [System.Serializable]
    public class SerializableList<T> // this class is the template for the inputted data, serializable to put in an inspector
    {
        public List<T> objects;
    }

    /// <summary>
    /// Rebuilds the editing scene from json. It destroys everything in physicsObjects, restores
    /// normal time and the editing UI, spawns one object per recognised record and finally clears
    /// json. Start passes true for resetCamera, while OnApplicationQuit and LoadMainMenu pass
    /// false. The flag is only handed on to Settings.updateSettings.
    /// </summary>
    public void Reset(bool resetCamera)
    {
        // kills runtime object
        foreach (GameObject x in physicsObjects)
        {
            // Destroy is deferred until the end of the frame, so the old objects still exist while
            // the new ones are instantiated below.
            Destroy(x);
        }
        // Undoes any pause or slider speed so editing runs at normal time. Once physics is false
        // below, Update stops overriding timeScale.
        Time.timeScale = 1;
        

        // resets booleans
        physics = false;

        // disables simulation UI and enables editing UI
        editingUI.SetActive(true);
        simulationUI.SetActive(false);
        settingUI.alpha = 1;


        // goes thru the inputted data

        foreach (Object storedObject in json.objects)
        {

            // Joint and portal prefabs are instantiated at the origin. Their placement comes from
            // the coordinate fields written onto the component, not from the spawn position.
            if (storedObject.type == "hingeJoint")
            {

                // hingeJoint records are applied through a FixedJointController on the hinge
                // prefab. The joint coordinates are left on both joint prefabs after Instantiate.
                GameObject prefab = hingeJoint;
                prefab.GetComponent<FixedJointController>().jointCords1 = new Vector2(storedObject.x1, storedObject.y1);
                prefab.GetComponent<FixedJointController>().jointCords2 = new Vector2(storedObject.x2, storedObject.y2);
                Instantiate(prefab, new Vector2(0, 0), Quaternion.identity);
            }
            if (storedObject.type == "fixedJoint")
            {

                GameObject prefab = fixedJoint;
                prefab.GetComponent<FixedJointController>().jointCords1 = new Vector2(storedObject.x1, storedObject.y1);
                prefab.GetComponent<FixedJointController>().jointCords2 = new Vector2(storedObject.x2, storedObject.y2);
                Instantiate(prefab, new Vector2(0, 0), Quaternion.identity);
            }
            if (storedObject.type == "square")
            {

                // prefab and square are the same reference, so these writes change the prefab's
                // own component, and Instantiate copies those values into the new object.
                GameObject prefab = square;
                prefab.GetComponent<Square>().width = storedObject.width;
                prefab.GetComponent<Square>().height = storedObject.height;
                prefab.GetComponent<Square>().rotation = storedObject.rotation;
                prefab.GetComponent<Square>().gravity = storedObject.gravity;
                prefab.GetComponent<Square>().mass = storedObject.mass;
                prefab.GetComponent<Square>().friction = storedObject.friction;
                prefab.GetComponent<Square>().bounciness = storedObject.bounciness;
                prefab.GetComponent<Square>().collision = storedObject.collision;
                prefab.GetComponent<Square>().interactWithExplosives = storedObject.interactWithExplosives;
                Instantiate(prefab, new Vector2(storedObject.x, storedObject.y), Quaternion.identity);
                // The fixed defaults are written back so the square prefab holds them again after
                // each record. For example, spawning a saved 3 by 2 square leaves the prefab at
                // width 1 and height 1 afterwards.
                square.GetComponent<Square>().width = 1;
                square.GetComponent<Square>().height = 1;
                square.GetComponent<Square>().rotation = 0;
                square.GetComponent<Square>().gravity = 2;
                square.GetComponent<Square>().mass = 5;
                square.GetComponent<Square>().friction = 0.6f;
                square.GetComponent<Square>().bounciness = 0;
                square.GetComponent<Square>().collision = true;
                square.GetComponent<Square>().interactWithExplosives = true;
            }
            if (storedObject.type == "circle")
            {

                GameObject prefab = circle;
                prefab.GetComponent<Circle>().size = storedObject.size;
                prefab.GetComponent<Circle>().rotation = storedObject.rotation;
                prefab.GetComponent<Circle>().gravity = storedObject.gravity;
                prefab.GetComponent<Circle>().mass = storedObject.mass;
                prefab.GetComponent<Circle>().friction = storedObject.friction;
                prefab.GetComponent<Circle>().bounciness = storedObject.bounciness;
                prefab.GetComponent<Circle>().collision = storedObject.collision;
                prefab.GetComponent<Circle>().interactWithExplosives = storedObject.interactWithExplosives;
                Instantiate(prefab, new Vector2(storedObject.x, storedObject.y), Quaternion.identity);
                circle.GetComponent<Circle>().size = 1;
                circle.GetComponent<Circle>().rotation = 0;
                circle.GetComponent<Circle>().gravity = 2;
                circle.GetComponent<Circle>().mass = 5;
                circle.GetComponent<Circle>().friction = 0.6f;
                circle.GetComponent<Circle>().bounciness = 0;
                circle.GetComponent<Circle>().collision = true;
                circle.GetComponent<Circle>().interactWithExplosives = true;
            }
            // No collision or interactWithExplosives value is written to TNT, so those fields keep
            // whatever the prefab already holds.
            if (storedObject.type == "tnt")
            {

                GameObject prefab = TNT;
                prefab.GetComponent<TNT>().size = storedObject.size;
                prefab.GetComponent<TNT>().rotation = storedObject.rotation;
                prefab.GetComponent<TNT>().gravity = storedObject.gravity;
                prefab.GetComponent<TNT>().mass = storedObject.mass;
                prefab.GetComponent<TNT>().friction = storedObject.friction;
                prefab.GetComponent<TNT>().bounciness = storedObject.bounciness;
                prefab.GetComponent<TNT>().force = storedObject.force;
                prefab.GetComponent<TNT>().radius = storedObject.radius;
                prefab.GetComponent<TNT>().destoryOnExplosion = storedObject.destoryOnExplosion;
                prefab.GetComponent<TNT>().explodeOnGround = storedObject.explodeOnGround;
                Instantiate(prefab, new Vector2(storedObject.x, storedObject.y), Quaternion.identity);
                TNT.GetComponent<TNT>().size = 1;
                TNT.GetComponent<TNT>().rotation = 0;
                TNT.GetComponent<TNT>().gravity = 2;
                TNT.GetComponent<TNT>().mass = 5;
                TNT.GetComponent<TNT>().force = 10;
                TNT.GetComponent<TNT>().radius = 3;
                TNT.GetComponent<TNT>().friction = 0.6f;
                TNT.GetComponent<TNT>().bounciness = 0;
                TNT.GetComponent<TNT>().destoryOnExplosion = true;
                TNT.GetComponent<TNT>().explodeOnGround = true;
            }
            if (storedObject.type == "missile")
            {

                GameObject prefab = missile;
                prefab.GetComponent<Missile>().size = storedObject.size;
                prefab.GetComponent<Missile>().rotation = storedObject.rotation;
                prefab.GetComponent<Missile>().gravity = storedObject.gravity;
                prefab.GetComponent<Missile>().mass = storedObject.mass;
                prefab.GetComponent<Missile>().collision = storedObject.collision;
                prefab.GetComponent<Missile>().delay = storedObject.delay;
                prefab.GetComponent<Missile>().thrust1 = storedObject.thrust1;
                prefab.GetComponent<Missile>().thrust2 = storedObject.thrust2;
                prefab.GetComponent<Missile>().friction = storedObject.friction;
                prefab.GetComponent<Missile>().bounciness = storedObject.bounciness;
                prefab.GetComponent<Missile>().interactWithExplosives = storedObject.interactWithExplosives;
                Instantiate(prefab, new Vector2(storedObject.x, storedObject.y), Quaternion.identity);
                missile.GetComponent<Missile>().size = 1;
                missile.GetComponent<Missile>().rotation = 0;
                missile.GetComponent<Missile>().gravity = 2;
                missile.GetComponent<Missile>().mass = 5;
                missile.GetComponent<Missile>().collision = true;
                missile.GetComponent<Missile>().interactWithExplosives = true;
                missile.GetComponent<Missile>().delay = 5;
                missile.GetComponent<Missile>().thrust1 = 200;
                missile.GetComponent<Missile>().thrust2 = 200;
                missile.GetComponent<Missile>().friction = 0.6f;
                missile.GetComponent<Missile>().bounciness = 0;
            }
            // After each spawn, the prefab's mode returns to "set" and its speed to 10.
            if (storedObject.type == "speedChanger")
            {

                GameObject prefab = speedChanger;
                prefab.GetComponent<ChangeSpeed>().width = storedObject.width;
                prefab.GetComponent<ChangeSpeed>().height = storedObject.height;
                prefab.GetComponent<ChangeSpeed>().rotation = storedObject.rotation;
                prefab.GetComponent<ChangeSpeed>().mode = storedObject.mode;
                prefab.GetComponent<ChangeSpeed>().speed = storedObject.speed;
                Instantiate(prefab, new Vector2(storedObject.x, storedObject.y), Quaternion.identity);
                speedChanger.GetComponent<ChangeSpeed>().width = 1;
                speedChanger.GetComponent<ChangeSpeed>().height = 2;
                speedChanger.GetComponent<ChangeSpeed>().rotation = 0;
                speedChanger.GetComponent<ChangeSpeed>().mode = "set";
                speedChanger.GetComponent<ChangeSpeed>().speed = 10;
            }
            // The three car prefabs differ in the speed written back after spawning: 50 for
            // orange, 0 for white and -50 for black.
            if (storedObject.type == "orangeCar")
            {

                GameObject prefab = orangeCar;
                prefab.GetComponent<Car>().size = storedObject.size;
                prefab.GetComponent<Car>().rotation = storedObject.rotation;
                prefab.GetComponent<Car>().gravity = storedObject.gravity;
                prefab.GetComponent<Car>().mass = storedObject.mass;
                prefab.GetComponent<Car>().friction = storedObject.friction;
                prefab.GetComponent<Car>().bounciness = storedObject.bounciness;
                prefab.GetComponent<Car>().speed = storedObject.speed;
                prefab.GetComponent<Car>().interactWithExplosives = storedObject.interactWithExplosives;
                Instantiate(prefab, new Vector2(storedObject.x, storedObject.y), Quaternion.identity);
                orangeCar.GetComponent<Car>().size = 1;
                orangeCar.GetComponent<Car>().rotation = 0;
                orangeCar.GetComponent<Car>().gravity = 2;
                orangeCar.GetComponent<Car>().mass = 5;
                orangeCar.GetComponent<Car>().speed = 50;
                orangeCar.GetComponent<Car>().interactWithExplosives = true;
                orangeCar.GetComponent<Car>().friction = 0.6f;
                orangeCar.GetComponent<Car>().bounciness = 0;
            }
            if (storedObject.type == "whiteCar")
            {

                GameObject prefab = whiteCar;
                prefab.GetComponent<Car>().size = storedObject.size;
                prefab.GetComponent<Car>().rotation = storedObject.rotation;
                prefab.GetComponent<Car>().gravity = storedObject.gravity;
                prefab.GetComponent<Car>().mass = storedObject.mass;
                prefab.GetComponent<Car>().friction = storedObject.friction;
                prefab.GetComponent<Car>().bounciness = storedObject.bounciness;
                prefab.GetComponent<Car>().speed = storedObject.speed;
                prefab.GetComponent<Car>().interactWithExplosives = storedObject.interactWithExplosives;
                Instantiate(prefab, new Vector2(storedObject.x, storedObject.y), Quaternion.identity);
                whiteCar.GetComponent<Car>().size = 1;
                whiteCar.GetComponent<Car>().rotation = 0;
                whiteCar.GetComponent<Car>().gravity = 2;
                whiteCar.GetComponent<Car>().mass = 5;
                whiteCar.GetComponent<Car>().speed = 0;
                whiteCar.GetComponent<Car>().interactWithExplosives = true;
                whiteCar.GetComponent<Car>().friction = 0.6f;
                whiteCar.GetComponent<Car>().bounciness = 0;
            }
            if (storedObject.type == "blackCar")
            {

                GameObject prefab = blackCar;
                prefab.GetComponent<Car>().size = storedObject.size;
                prefab.GetComponent<Car>().rotation = storedObject.rotation;
                prefab.GetComponent<Car>().gravity = storedObject.gravity;
                prefab.GetComponent<Car>().mass = storedObject.mass;
                prefab.GetComponent<Car>().friction = storedObject.friction;
                prefab.GetComponent<Car>().bounciness = storedObject.bounciness;
                prefab.GetComponent<Car>().speed = storedObject.speed;
                prefab.GetComponent<Car>().interactWithExplosives = storedObject.interactWithExplosives;
                Instantiate(prefab, new Vector2(storedObject.x, storedObject.y), Quaternion.identity);
                blackCar.GetComponent<Car>().size = 1;
                blackCar.GetComponent<Car>().rotation = 0;
                blackCar.GetComponent<Car>().gravity = 2;
                blackCar.GetComponent<Car>().mass = 5;
                blackCar.GetComponent<Car>().speed = -50;
                blackCar.GetComponent<Car>().interactWithExplosives = true;
                blackCar.GetComponent<Car>().friction = 0.6f;
                blackCar.GetComponent<Car>().bounciness = 0;
            }
            // Both portal ends are set through one PortalController. Afterwards, end 1 returns to
            // x -2 and end 2 to x 2.
            if (storedObject.type == "portal")
            {

                GameObject prefab = portal;
                prefab.GetComponent<PortalController>().width1 = storedObject.width1;
                prefab.GetComponent<PortalController>().width2 = storedObject.width2;
                prefab.GetComponent<PortalController>().height1 = storedObject.height1;
                prefab.GetComponent<PortalController>().height2 = storedObject.height2;
                prefab.GetComponent<PortalController>().xCord1 = storedObject.x1;
                prefab.GetComponent<PortalController>().yCord1 = storedObject.y1;
                prefab.GetComponent<PortalController>().xCord2 = storedObject.x2;
                prefab.GetComponent<PortalController>().yCord2 = storedObject.y2;
                prefab.GetComponent<PortalController>().rotation1 = storedObject.rotation1;
                prefab.GetComponent<PortalController>().rotation2 = storedObject.rotation2;
                prefab.GetComponent<PortalController>().gravity1 = storedObject.gravity1;
                prefab.GetComponent<PortalController>().gravity2 = storedObject.gravity2;
                Instantiate(prefab, new Vector2(0, 0), Quaternion.identity);
                portal.GetComponent<PortalController>().width1 = 1;
                portal.GetComponent<PortalController>().width2 = 1;
                portal.GetComponent<PortalController>().height1 = 1;
                portal.GetComponent<PortalController>().height2 = 1;
                portal.GetComponent<PortalController>().xCord1 = -2;
                portal.GetComponent<PortalController>().yCord1 = 0;
                portal.GetComponent<PortalController>().xCord2 = 2;
                portal.GetComponent<PortalController>().yCord2 = 0;
                portal.GetComponent<PortalController>().rotation1 = 0;
                portal.GetComponent<PortalController>().rotation2 = 0;
                portal.GetComponent<PortalController>().gravity1 = 2;
                portal.GetComponent<PortalController>().gravity2 = 2;
            }
            // This is the last record StartPhysics appends, so the settings are applied after
            // every object has been spawned.
            if (storedObject.type == "settings")
            {

                // The resetCamera flag passed into Reset is handed on here unchanged.
                transform.GetComponent<Settings>().updateSettings(storedObject, resetCamera);
            }



            
        }

        // Because json is cleared here, a second Reset without a new StartPhysics destroys
        // physicsObjects but spawns nothing.
        json.objects.Clear();
    }

    /// <summary>
    /// On quit, Reset(false) respawns any snapshot still in json, which also writes the default
    /// values back onto the prefabs it used.
    /// </summary>
    private void OnApplicationQuit()
    {
        Reset(false);
    }

    /// <summary>
    /// Multiplier applied to the slider in Update, where 1 runs the simulation and 0 freezes it. It
    /// starts at 1, so the simulation runs as soon as play begins.
    /// </summary>
    public int paused = 1;

    /// <summary>
    /// The toggle is based on Time.timeScale rather than on paused itself, and Update applies the
    /// new value next frame. With the slider at 0, timeScale is already 0, so pressing this sets
    /// paused to 1.
    /// </summary>
    public void Pause()
    {
        if (Time.timeScale == 0)
        {
            paused = 1;
        }


        else
        {
            paused = 0;
        }


    }

    //Change sprite and slider by the pause
    void Update()
    {
        // The play sprite shows while paused is 0, and the pause sprite shows while running.
        if (paused == 0)
        {
            pauseButton.sprite = play;
        }
        else
        {
            pauseButton.sprite = pause;
        }

        // This check keeps the editor at the timeScale of 1 that Reset sets.
        if (physics)
        {
            // For example, a slider value of 2 with paused at 1 gives a timeScale of 2. After
            // Pause sets paused to 0, the product is 0 and physics freezes.
            Time.timeScale = playbackSpeed.value * paused;
        }
    }

    /// <summary>
    /// physics is cleared first so Update stops overwriting timeScale. Reset(false) then rebuilds
    /// the scene without the camera flag before the fade coroutine starts.
    /// </summary>
    public void LoadMainMenu()
    {
        physics = false;
        Reset(false);
        StartCoroutine(FadeMenu());

    }

    IEnumerator FadeMenu()
    {
        // WaitForSeconds uses scaled time, so with timeScale still at 0 from a pause, the
        // one-second wait below would never end.
        Time.timeScale = 1;

        fade.SetTrigger("fade");

        yield return new WaitForSeconds(1);

        // Loads the scene whose build index is one less than the current one, so the active scene
        // must not be at index 0.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
    }

}
