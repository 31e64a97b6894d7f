/*
 * Plays a camera intro whenever a level other than 0 loads. The main camera jumps to the viewPoint
 * object, becomes a child of this object and eases in while this object turns. Start and
 * OnLevelWasLoaded switch off XML reading, the plan tools and the color setup for the duration of
 * the tween. deactivate, which iTween calls on completion, turns them back on, returns the camera
 * to its orbit script and disables this component.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class introAnim : MonoBehaviour
{
	private GameObject ColorSetup;

	private GameObject FileIO;

	private bool initFlag;

	private int lang_ind;

	private GameObject mc;

	private float mctpy;

	private float mctpz;

	private GameObject mplane;

	public GUISkin skin1;

	private float startDistance;

	private float startRotation;

	private float targetRotation;

	private GameObject vp;

	public float _angle = 1f;

	public float _distance = 4f;

	public float _height = 3.5f;

	public float animTime = 1.2f;

	private float startTime = -100f;

	/// <summary>
	/// Turns this object about y to the viewpoint's heading toward it, moves the camera to the
	/// viewpoint and parents it here so that the spin carries it along. iTween's RotateBy
	/// multiplies its amount by 360, so the default _angle of 1 is one full revolution over
	/// animTime. MoveFrom starts the camera _height up and _distance back in local space and eases
	/// it to where it was placed.
	/// </summary>
	public virtual void cameraAnim()
	{
		((Cameraorbit)this.mc.GetComponent(typeof(Cameraorbit))).enabled = false;
		this.vp.transform.LookAt(this.transform);
		float y = this.vp.transform.rotation.eulerAngles.y;
		Quaternion rotation = this.transform.rotation;
		Vector3 eulerAngles = rotation.eulerAngles;
		eulerAngles.y = y;
		rotation.eulerAngles = eulerAngles;
		this.transform.rotation = rotation;
		this.mc.transform.position = this.vp.transform.position;
		this.mc.transform.parent = this.transform;
		this.mc.transform.LookAt(this.transform);
		Hash hashtable = new Hash();
		hashtable.Add("y", this._angle);
		hashtable.Add("easeType", "easeOutCubic");
		hashtable.Add("delay", 0);
		hashtable.Add("time", this.animTime);
		iTween.RotateBy(this.gameObject, hashtable);
		Hash hashtable2 = new Hash();
		hashtable2.Add("z", -this._distance);
		hashtable2.Add("y", this._height);
		hashtable2.Add("islocal", true);
		hashtable2.Add("easeType", "easeOutCubic");
		hashtable2.Add("delay", 0);
		hashtable2.Add("oncomplete", "deactivate");
		hashtable2.Add("oncompletetarget", this.gameObject);
		hashtable2.Add("time", this.animTime);
		iTween.MoveFrom(this.mc, hashtable2);
	}

	public virtual void deactivate()
	{
		// initFlag ends Update's per-frame LookAt; the camera is unparented before its orbit
		// script is reinitialised and re-enabled.
		this.initFlag = true;
		this.mc.transform.parent = null;
		Cameraorbit cameraorbit = (Cameraorbit)this.mc.GetComponent(typeof(Cameraorbit));
		cameraorbit.init();
		cameraorbit.enabled = true;
		if (this.mplane != null)
		{
			((builtupAreaSetup)this.mplane.GetComponent(typeof(builtupAreaSetup))).enabled = true;
			((drawStand)this.mplane.GetComponent(typeof(drawStand))).enabled = true;
		}
		if (this.FileIO != null)
		{
			((XmlReadWrite)this.FileIO.GetComponent(typeof(XmlReadWrite))).enabled = true;
		}
		// The activate message is skipped in the web player.
		if (this.FileIO != null && !Application.isWebPlayer)
		{
			this.FileIO.SendMessage("activate");
		}
		if (this.ColorSetup != null)
		{
			this.ColorSetup.active = true;
		}
		this.enabled = false;
	}

	public virtual void Main()
	{
	}

	public virtual void OnGUI()
	{
		GUI.skin = this.skin1;
	}

	private void OnLevelWasLoaded(int level)
	{
		Debug.Log("loaded");
		// Level 0 gets no intro.
		if (Application.loadedLevel != 0)
		{
			Debug.Log("loaded2");
			this.mc.camera.backgroundColor = Color.white;
			this.vp = GameObject.Find("viewPoint");
			this.mplane = GameObject.Find("mainPlane");
			this.FileIO = GameObject.Find("FileIO");
			// The plan tools and XML reading stay off until deactivate runs at the end of the animation.
			if (this.mplane != null)
			{
				((builtupAreaSetup)this.mplane.GetComponent(typeof(builtupAreaSetup))).enabled = false;
				((drawStand)this.mplane.GetComponent(typeof(drawStand))).enabled = false;
			}
			if (this.FileIO != null)
			{
				((XmlReadWrite)this.FileIO.GetComponent(typeof(XmlReadWrite))).enabled = false;
			}
			this.cameraAnim();
			this.ColorSetup = GameObject.Find("ColorSetup");
			if (this.ColorSetup != null)
			{
				this.ColorSetup.active = false;
			}
		}
	}

	public virtual void setLang(int ind)
	{
		this.lang_ind = ind;
	}

	public virtual void Start()
	{
		this.ColorSetup = GameObject.Find("ColorSetup");
		this.FileIO = GameObject.Find("FileIO");
		if (this.FileIO != null)
		{
			((XmlReadWrite)this.FileIO.GetComponent(typeof(XmlReadWrite))).enabled = false;
		}
		if (this.ColorSetup != null)
		{
			this.ColorSetup.active = false;
		}
		this.mc = GameObject.Find("Main Camera");
	}

	public virtual void Update()
	{
		// Keeps the camera aimed at this object on every frame, including during the tween, until
		// deactivate sets initFlag.
		if (!this.initFlag)
		{
			this.mc.transform.LookAt(this.transform);
		}
	}
}
