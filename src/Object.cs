/*
 * Serializable record of one saved item, a flat set of fields covering several kinds of object;
 * type holds a kind name such as PortalController's "portal". Files that alias Object to
 * UnityEngine.Object refer to Unity's type, not this one.
 */
using UnityEngine;

[System.Serializable]
public class Object
{
    public string type;
    public float x;
    public float y;
    public float rotation;
    public float width;
    public float height;
    public float size;
    public float mass;
    public float gravity;
    public bool collision;
    public float force;
    public float radius;
    public bool destoryOnExplosion;
    public bool explodeOnGround;
    public bool interactWithExplosives;
    public float delay;
    public float thrust1;
    public float thrust2;
    public float speed;
    public string mode;
    public float x1;
    public float y1;
    public float x2;
    public float y2;
    public float rotation1;
    public float rotation2;
    public float width1;
    public float height1;
    public float width2;
    public float height2;
    public float gravity1;
    public float gravity2;
    public float bounciness;
    public float friction;
    /// <summary>
    /// Read back by Settings.updateSettings together with the camera fields.
    /// </summary>
    public float gravityMult;
    public float frictionMult;
    public float bouncinessMult;
    public float cameraLocationX;
    public float cameraLocationY;
    public float cameraLocationZ;
    public float cameraSize;
}
