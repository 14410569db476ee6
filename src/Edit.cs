/*
 * Drives the editing panels for objects in the scene. A left click casts into the 2D scene and
 * passes the hit object to SelectObject, but only while the Manager on this object has physics set
 * to false. SelectObject clears the old selection, opens the panel for each component type it
 * finds, fills that panel's inputs from the component and moves the delete button. Update then
 * writes the inputs back into the selected object's components every frame, so while something is
 * selected the panel text is the live source of those values. A right click or a destroyed
 * selection hides every panel.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using TMPro;
/// <summary>
/// Holds one panel root and its inputs for each editable component type: Square, Circle, Missile,
/// TNT, Car, Portal and ChangeSpeed. Joint handles can be selected but have no panel of their own.
/// </summary>
public class Edit : MonoBehaviour
{
    /// <summary>
    /// The object the panels edit; null means nothing is selected. Update parses the input fields
    /// into this object whether or not a panel is active. If it is set without SelectObject, the
    /// fields are never filled from the object, and Update writes whatever text they already hold.
    /// </summary>
    public GameObject selectedItem;
    public GameObject deleteItem;
    /// <summary>
    /// SelectObject moves this vertically so the delete button sits beside the open panel. Its x is
    /// always kept.
    /// </summary>
    public RectTransform deleteTransform;                                                                                                   
    private Vector2 mousePos;
    /// <summary>
    /// Y positions for the delete button. SelectObject reads index 0 for Square, index 7 for Circle
    /// and Car, index 6 for ChangeSpeed and index 4 for Joint. Missile, Portal and TNT use literal
    /// values in their blocks instead.
    /// </summary>
    private float[] deleteButtonYValues = { 10, -1, -95, -77, 495,231, 214, 61};
	#region Square
	/// <summary>
	/// Each panel root below is shown by SelectObject and hidden by Update. The inputs listed under
	/// a root are read every frame while an object with the matching component is selected.
	/// </summary>
	public GameObject editSquare;
    public TMP_InputField width;
    public TMP_InputField height;
    public TMP_InputField rotation;
    public TMP_InputField mass;
    public TMP_InputField gravity;
    public TMP_InputField friction;
    public TMP_InputField bounciness;
    public Toggle collision;
    public Toggle explosives;
    #endregion
    #region Circle
    public GameObject editCircle;
    public TMP_InputField circleSize;
    public TMP_InputField circleRotation;
    public TMP_InputField circleMass;
    public TMP_InputField circleGravity;
    public TMP_InputField circleFriction;
    public TMP_InputField circleBounciness;
    public Toggle circleCollision;
    public Toggle circleExplosives;
	#endregion
	#region Misssile
	public GameObject editMissile;
    public TMP_InputField missileSize;
    public TMP_InputField missileRotation;
    public TMP_InputField missileMass;
    public TMP_InputField missileGravity;
    public TMP_InputField missileFriction;
    public TMP_InputField missileBounciness;
    public TMP_InputField missileThrust1;
    public TMP_InputField missileThrust2;
    public TMP_InputField missileDelay;
    public Toggle missileCollision;
    public Toggle missileExplosives;
	#endregion
	#region TNT
	public GameObject editTNT;
    public TMP_InputField TNTSize;
    public TMP_InputField TNTRotation;
    public TMP_InputField TNTMass;
    public TMP_InputField TNTGravity;
    public TMP_InputField TNTFriction;
    public TMP_InputField TNTBounciness;
    public TMP_InputField TNTForce;
    public TMP_InputField TNTRadius;
    public Toggle TNTDestory;
    public Toggle TNTGround;
	#endregion
	#region Car
	public GameObject editCar;
    public TMP_InputField carSize;
    public TMP_InputField carRotation;
    public TMP_InputField carMass;
    public TMP_InputField carGravity;
    public TMP_InputField carFriction;
    public TMP_InputField carBounciness;
    public TMP_InputField carSpeed;
    public Toggle carExplosives;
	#endregion
	#region Portal
    public GameObject editPortal;
    public TMP_InputField portalWidth;
	public TMP_InputField portalHeight;
	public TMP_InputField portalRotation;
	public TMP_InputField portalGravityChange;
	#endregion
	#region ChangeSpeed
	public GameObject editSpeed;
	public TMP_InputField speedWidth;
	public TMP_InputField speedHeight;
	public TMP_InputField speedRotation;
	public TMP_Dropdown speedMode;
	public TMP_InputField speedChange;
	#endregion


	/// <summary>
	/// Each frame runs in three stages: set panel visibility, handle mouse selection, then copy the
	/// panel inputs into the selected object's components.
	/// </summary>
	void Update()
    {
        // A destroyed object compares equal to null in Unity. So after Delete, this branch hides
        // the panels and the delete button on the next frame.
        if (selectedItem == null)
        {
            editSquare.SetActive(false);
            editCircle.SetActive(false);
            editMissile.SetActive(false);
            editTNT.SetActive(false);
            editCar.SetActive(false);
            deleteItem.SetActive(false);
            editPortal.SetActive(false);
            editSpeed.SetActive(false);
        }

        if (selectedItem != null)
        {
            deleteItem.SetActive(true);
        }

        // Selection needs three things: the ray hits a 2D collider, physics is off, and the
        // pointer is not over a UI element. Because of the last check, clicks on the panels
        // themselves never change the selection.
        if (Input.GetMouseButtonDown(0))
        { 
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

            mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            if (hit.transform != null && !GetComponent<Manager>().physics && !EventSystem.current.IsPointerOverGameObject())
            {
                SelectObject(hit.transform.gameObject);
            }
        }

        // This branch clears the selection on every frame the right button is held. It does not
        // hide deleteItem; the null check at the top of Update hides it on the next frame.
        if (Input.GetMouseButton(1))
        {
            editSquare.SetActive(false);
            editCircle.SetActive(false);
            editMissile.SetActive(false);
            editTNT.SetActive(false);
            editCar.SetActive(false);
            editPortal.SetActive(false);
            editSpeed.SetActive(false);
            selectedItem = null;
        }

        // Everything below writes into the selected object, so it needs a selection.
        if (selectedItem == null)
        {
            return;
        }

        #region Square
        // Parse reads with the current culture and leaves a value as it is while its field holds
        // no number yet, such as an empty field or a lone minus sign.
        if (selectedItem.transform.GetComponent<Square>() != null)
        {
            // These values are written every frame, so a number takes effect as soon as it parses.
            // For example, typing 1 and then 12 sets width to 1 and then to 12.
            Parse(width, ref selectedItem.transform.GetComponent<Square>().width);
            Parse(height, ref selectedItem.transform.GetComponent<Square>().height);
            Parse(rotation, ref selectedItem.transform.GetComponent<Square>().rotation);
            Parse(mass, ref selectedItem.transform.GetComponent<Square>().mass);
            Parse(gravity, ref selectedItem.transform.GetComponent<Square>().gravity);
            Parse(friction, ref selectedItem.transform.GetComponent<Square>().friction);
            Parse(bounciness, ref selectedItem.transform.GetComponent<Square>().bounciness);
            selectedItem.transform.GetComponent<Square>().collision = collision.isOn;
            selectedItem.transform.GetComponent<Square>().interactWithExplosives = explosives.isOn;
        }
        #endregion

        #region Circle
        // The component blocks are independent if statements. An object that carries more than one
        // of these components has each one updated from its own panel.
        if (selectedItem.transform.GetComponent<Circle>() != null)
        {
            Parse(circleSize, ref selectedItem.transform.GetComponent<Circle>().size);
            Parse(circleRotation, ref selectedItem.transform.GetComponent<Circle>().rotation);
            Parse(circleMass, ref selectedItem.transform.GetComponent<Circle>().mass);
            Parse(circleGravity, ref selectedItem.transform.GetComponent<Circle>().gravity);
            Parse(circleFriction, ref selectedItem.transform.GetComponent<Circle>().friction);
            Parse(circleBounciness, ref selectedItem.transform.GetComponent<Circle>().bounciness);
            selectedItem.transform.GetComponent<Circle>().collision = circleCollision.isOn;
            selectedItem.transform.GetComponent<Circle>().interactWithExplosives = circleExplosives.isOn;
        }
		#endregion

		#region Missile
		if (selectedItem.transform.GetComponent<Missile>() != null)
		{
			Parse(missileSize, ref selectedItem.transform.GetComponent<Missile>().size);
			Parse(missileRotation, ref selectedItem.transform.GetComponent<Missile>().rotation);
			Parse(missileMass, ref selectedItem.transform.GetComponent<Missile>().mass);
			Parse(missileGravity, ref selectedItem.transform.GetComponent<Missile>().gravity);
			Parse(missileFriction, ref selectedItem.transform.GetComponent<Missile>().friction);
			Parse(missileBounciness, ref selectedItem.transform.GetComponent<Missile>().bounciness);
			selectedItem.transform.GetComponent<Missile>().collision = missileCollision.isOn;
            // Thrust and delay go through Parse in the same way as the physical values, so text
            // that does not parse leaves them at their last value.
            Parse(missileThrust1, ref selectedItem.transform.GetComponent<Missile>().thrust1);
            Parse(missileThrust2, ref selectedItem.transform.GetComponent<Missile>().thrust2);
            Parse(missileDelay, ref selectedItem.transform.GetComponent<Missile>().delay);
            selectedItem.transform.GetComponent<Missile>().interactWithExplosives = missileExplosives.isOn;
        }
        #endregion

        #region TNT
        if (selectedItem.transform.GetComponent<TNT>() != null)
        {
            Parse(TNTSize, ref selectedItem.transform.GetComponent<TNT>().size);
            Parse(TNTRotation, ref selectedItem.transform.GetComponent<TNT>().rotation);
            Parse(TNTMass, ref selectedItem.transform.GetComponent<TNT>().mass);
            Parse(TNTGravity, ref selectedItem.transform.GetComponent<TNT>().gravity);
            Parse(TNTFriction, ref selectedItem.transform.GetComponent<TNT>().friction);
            Parse(TNTBounciness, ref selectedItem.transform.GetComponent<TNT>().bounciness);
            // Force and radius have no range check here; any number typed, including a negative
            // one, is stored.
            Parse(TNTForce, ref selectedItem.transform.GetComponent<TNT>().force);
            Parse(TNTRadius, ref selectedItem.transform.GetComponent<TNT>().radius);
            selectedItem.transform.GetComponent<TNT>().destoryOnExplosion = TNTDestory.isOn;
            selectedItem.transform.GetComponent<TNT>().explodeOnGround = TNTGround.isOn;
        }
		#endregion

		#region Car
		if (selectedItem.transform.GetComponent<Car>() != null)
		{
			Parse(carSize, ref selectedItem.transform.GetComponent<Car>().size);
			Parse(carRotation, ref selectedItem.transform.GetComponent<Car>().rotation);
			Parse(carMass, ref selectedItem.transform.GetComponent<Car>().mass);
			Parse(carGravity, ref selectedItem.transform.GetComponent<Car>().gravity);
			Parse(carFriction, ref selectedItem.transform.GetComponent<Car>().friction);
			Parse(carBounciness, ref selectedItem.transform.GetComponent<Car>().bounciness);
			Parse(carSpeed, ref selectedItem.transform.GetComponent<Car>().speed);
            selectedItem.transform.GetComponent<Car>().interactWithExplosives = carExplosives.isOn;
        }
        #endregion

        #region Portal
        if (selectedItem.transform.GetComponent<Portal>() != null)
        {
            Parse(portalWidth, ref selectedItem.transform.GetComponent<Portal>().width);
            Parse(portalHeight, ref selectedItem.transform.GetComponent<Portal>().height);
            Parse(portalRotation, ref selectedItem.transform.GetComponent<Portal>().rotation);
            Parse(portalGravityChange, ref selectedItem.transform.GetComponent<Portal>().gravityChange);
        }
        #endregion


        #region Speed
        if (selectedItem.transform.GetComponent<ChangeSpeed>() != null)
        {
            Parse(speedWidth, ref selectedItem.transform.GetComponent<ChangeSpeed>().width);
            Parse(speedHeight, ref selectedItem.transform.GetComponent<ChangeSpeed>().height);
            Parse(speedRotation, ref selectedItem.transform.GetComponent<ChangeSpeed>().rotation);
            Parse(speedChange, ref selectedItem.transform.GetComponent<ChangeSpeed>().speed);
            // Dropdown index 0 maps to "set" and every other index maps to "increment".
            // SelectObject maps the mode back onto the dropdown.
            if (speedMode.value == 0)
            {
                selectedItem.transform.GetComponent<ChangeSpeed>().mode = "set";
            }
            else
            {
                selectedItem.transform.GetComponent<ChangeSpeed>().mode = "increment";
            }
        }
        #endregion
    }

    /// <summary>
    /// Copies the number in field into value; text that is not a number leaves value as it was.
    /// </summary>
    void Parse(TMP_InputField field, ref float value)
    {
        if (float.TryParse(field.text, out float number))
        {
            value = number;
        }
    }

    /// <summary>
    /// Destroy removes the selected object at the end of the frame, after which selectedItem reads
    /// as null and Update hides the panels. If the object is a joint handle, its
    /// FixedJointController destroys itself once either handle is gone.
    /// </summary>
    public void Delete()
    {
        Destroy(selectedItem);
    }

	/// <summary>
	/// Update calls this on a left click, and it is public for other callers. An object tagged "UI"
	/// leaves the current selection and panels as they are. Any other tag clears them, and only an
	/// object tagged "Object" can then become selected. So clicking an object with another tag
	/// simply deselects.
	/// </summary>
	public void SelectObject(GameObject target)
    {
        if (target.tag != "UI")
        {
            selectedItem = null;
            editSquare.SetActive(false);
            editCircle.SetActive(false);
            editMissile.SetActive(false);
            editTNT.SetActive(false);
            editCar.SetActive(false);
            editPortal.SetActive(false);
            editSpeed.SetActive(false);
		}

        if (target.tag == "Object")
        {
			// Each matching block sets selectedItem, opens its panel and fills the inputs. When
			// called from Update, this happens before the copy-back later in the same frame, so
			// the new object is never overwritten with the previous object's text.
			if (target.GetComponent<Square>() != null)
			{
				selectedItem = target;
				editSquare.SetActive(true);
				// ToString uses the current culture, the same culture Parse reads with, so the
				// decimal separator shown here is the one Update accepts back.
				width.text = target.GetComponent<Square>().width.ToString();
				height.text = target.GetComponent<Square>().height.ToString();
				rotation.text = target.GetComponent<Square>().rotation.ToString();
				mass.text = target.GetComponent<Square>().mass.ToString();
				gravity.text = target.GetComponent<Square>().gravity.ToString();
				friction.text = target.GetComponent<Square>().friction.ToString();
				bounciness.text = target.GetComponent<Square>().bounciness.ToString();
				collision.isOn = target.GetComponent<Square>().collision;
                explosives.isOn = target.GetComponent<Square>().interactWithExplosives;

                // Only the y of the delete button changes. If an object matches several blocks,
                // the last matching block in this method decides the position.
                deleteTransform.localPosition = new Vector3(deleteTransform.localPosition.x, deleteButtonYValues[0], deleteTransform.position.z);


            }

            if (target.GetComponent<Circle>() != null)
            {
                selectedItem = target;
                editCircle.SetActive(true);
                circleSize.text = target.GetComponent<Circle>().size.ToString();
                circleRotation.text = target.GetComponent<Circle>().rotation.ToString();
                circleMass.text = target.GetComponent<Circle>().mass.ToString();
                circleGravity.text = target.GetComponent<Circle>().gravity.ToString();
                circleFriction.text = target.GetComponent<Circle>().friction.ToString();
                circleBounciness.text = target.GetComponent<Circle>().bounciness.ToString();
                circleCollision.isOn = target.GetComponent<Circle>().collision;
                circleExplosives.isOn = target.GetComponent<Circle>().interactWithExplosives;

                deleteTransform.localPosition = new Vector3(deleteTransform.localPosition.x, deleteButtonYValues[7], deleteTransform.position.z);

            }

            if (target.GetComponent<Missile>() != null)
            {
                selectedItem = target;
                editMissile.SetActive(true);
                missileSize.text = target.GetComponent<Missile>().size.ToString();
                missileRotation.text = target.GetComponent<Missile>().rotation.ToString();
                missileMass.text = target.GetComponent<Missile>().mass.ToString();
                missileGravity.text = target.GetComponent<Missile>().gravity.ToString();
                missileFriction.text = target.GetComponent<Missile>().friction.ToString();
                missileBounciness.text = target.GetComponent<Missile>().bounciness.ToString();
                missileCollision.isOn = target.GetComponent<Missile>().collision;
                missileThrust1.text = target.GetComponent<Missile>().thrust1.ToString();
                missileThrust2.text = target.GetComponent<Missile>().thrust2.ToString();
                missileDelay.text = target.GetComponent<Missile>().delay.ToString();
                missileExplosives.isOn = target.GetComponent<Missile>().interactWithExplosives; 

                // Missile, Portal and TNT place the button at fixed y values written in their
                // blocks rather than taken from deleteButtonYValues.
                deleteTransform.localPosition = new Vector3(deleteTransform.localPosition.x, -96, deleteTransform.position.z);
            }

            if (target.GetComponent<Portal>() != null)
            {
                selectedItem = target;
                editPortal.SetActive(true);
                portalWidth.text = target.GetComponent<Portal>().width.ToString();
                portalHeight.text = target.GetComponent<Portal>().height.ToString();
                portalRotation.text = target.GetComponent<Portal>().rotation.ToString();
                portalGravityChange.text = target.GetComponent<Portal>().gravityChange.ToString();

                deleteTransform.localPosition = new Vector3(deleteTransform.localPosition.x, 233, deleteTransform.position.z);

            }

            if (target.GetComponent<TNT>() != null)
            {
                selectedItem = target;
                editTNT.SetActive(true);
                TNTSize.text = target.GetComponent<TNT>().size.ToString();
                TNTMass.text = target.GetComponent<TNT>().mass.ToString();
                TNTRotation.text = target.GetComponent<TNT>().rotation.ToString();
                TNTGravity.text = target.GetComponent<TNT>().gravity.ToString();
                TNTForce.text = target.GetComponent<TNT>().force.ToString();
                TNTRadius.text = target.GetComponent<TNT>().radius.ToString();
                TNTFriction.text = target.GetComponent<TNT>().friction.ToString();
                TNTBounciness.text = target.GetComponent<TNT>().bounciness.ToString();
                TNTDestory.isOn = target.GetComponent<TNT>().destoryOnExplosion;
                TNTGround.isOn = target.GetComponent<TNT>().explodeOnGround;

                deleteTransform.localPosition = new Vector3(deleteTransform.localPosition.x, -76, deleteTransform.position.z);

            }

            if (target.GetComponent<Car>() != null)
            {
                selectedItem = target;
                editCar.SetActive(true);
                carSize.text = target.GetComponent<Car>().size.ToString();
                carRotation.text = target.GetComponent<Car>().rotation.ToString();
                carMass.text = target.GetComponent<Car>().mass.ToString();
                carGravity.text = target.GetComponent<Car>().gravity.ToString();
                carFriction.text = target.GetComponent<Car>().friction.ToString();
                carBounciness.text = target.GetComponent<Car>().bounciness.ToString();
                carSpeed.text = target.GetComponent<Car>().speed.ToString();
                carExplosives.isOn = target.GetComponent<Car>().interactWithExplosives;

                deleteTransform.localPosition = new Vector3(deleteTransform.localPosition.x, deleteButtonYValues[7], deleteTransform.position.z);

            }

            if (target.GetComponent<ChangeSpeed>() != null)
            {
                selectedItem = target;
                editSpeed.SetActive(true);
                speedWidth.text = target.GetComponent<ChangeSpeed>().width.ToString();
                speedHeight.text = target.GetComponent<ChangeSpeed>().height.ToString();
                speedRotation.text = target.GetComponent<ChangeSpeed>().rotation.ToString();
                speedChange.text = target.GetComponent<ChangeSpeed>().speed.ToString();
                // Any mode other than "set", including null, is shown as index 1. Update then
                // writes it back as "increment" on the next frame.
                if (target.GetComponent<ChangeSpeed>().mode == "set")
                {
                    speedMode.value = 0;
                }
                else
                {
                    speedMode.value = 1;
                }

                deleteTransform.localPosition = new Vector3(deleteTransform.localPosition.x, deleteButtonYValues[6], deleteTransform.position.z);
            }
            // A Joint handle is selected with no panel; the delete button is only shown and
            // placed. Delete is therefore the only edit available for handles.
            if (target.GetComponent<Joint>() != null)
            {
                selectedItem = target;

                deleteTransform.localPosition = new Vector3(deleteTransform.localPosition.x, deleteButtonYValues[4], deleteTransform.position.z);
            }
        }
    }
}
