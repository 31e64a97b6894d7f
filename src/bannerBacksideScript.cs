/*
 * Forwards mouse down, enter and exit on a banner's back side, as messages, to the bannerScript
 * under its parent.
 */
using UnityEngine;

[System.Serializable]
public class bannerBacksideScript : MonoBehaviour
{
    public void Main()
    {

    }

    bannerScript f_side_scipt;

    public void OnMouseDown()
    {
        f_side_scipt.backSideMsg("m_down");

    }
    public void OnMouseEnter()
    {//Курсор вставлен	
        f_side_scipt.backSideMsg("m_enter");


    }
    public void OnMouseExit()
    {//Курсор выведен
        f_side_scipt.backSideMsg("m_exit");


    }
    public void Start()
    {
        // Looked up once, among the parent's children.
        f_side_scipt = (bannerScript)transform.parent.gameObject.GetComponentInChildren(typeof(bannerScript));

    }
}
