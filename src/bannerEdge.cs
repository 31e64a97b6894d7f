/*
 * Lets the player hang a banner on a tower edge. Hovering shows a ghost banner sized from the gap
 * between the edge and the supports below it; clicking confirms the banner, and leaving without a
 * click removes it. Shift-click instead joins the new banner to the last confirmed one when their
 * ends touch, growing and renaming that banner. menuSelect shows or hides the edge's own renderer
 * and collider for a menu choice. Start must run first, as it caches the drawStand settings and
 * the parent's itemManager.
 */
using System.Globalization;
using UnityEngine;

[System.Serializable]
public class bannerEdge : MonoBehaviour
{
    bannerScript b_script;
    /// <summary>
    /// Static, so it is shared by every edge; it holds the last banner confirmed without a merge,
    /// which a Shift-click can join to.
    /// </summary>
    static GameObject lastBanner;
    GameObject banner;
    /// <summary>
    /// Once true, this edge takes no further previews or clicks.
    /// </summary>
    public bool confirmed = false;
    drawStand dS;
    float timer;
    GameObject childBanner;
    string childBannerName;
    itemManager p_script;
    float bannerMarginSide;
    float bannerMarginTop;
    float bannerMarginBottom;
    public void Main()
    {

    }

    /// <summary>
    /// A selection of 4 shows the edge only if it is turned 90 or 270 on z, its piece stands at
    /// least 0.5 high, and a downward ray hits an object named "model" more than 0.5 below;
    /// otherwise the edge keeps its state. Any other selection hides it.
    /// </summary>
    public void menuSelect(int[] selection)//Обработчик событий "затемнители"
    {        
        if (selection[0] == 4)
        {//Включаем "сбрасыватели":
            RaycastHit feetRaycast = new RaycastHit();
            GameObject model = transform.parent.FindChild("model").gameObject;
            Vector3 modelCenter = model.renderer.bounds.center;
            if (Physics.Raycast(modelCenter, -Vector3.up, out feetRaycast))
            {//Выяснили есть ли под нами опоры вышки
                if (
                    (Mathf.Round(transform.rotation.eulerAngles.z) == 90
                    || Mathf.Round(transform.rotation.eulerAngles.z) == 270)
                    && transform.parent.transform.position.y >= 0.5f
                    && (feetRaycast.distance > 0.5f)
                    && feetRaycast.transform.name == "model")
                {
                    renderer.enabled = true;
                    collider.enabled = true;
                }
            }

        }
        else
        {
            renderer.enabled = false;
            collider.enabled = false;
        }
    }
    public void OnMouseDown()
    {
        // A click counts only while a preview exists and has not yet been confirmed.
        if (confirmed == false && childBanner != null)
        {
            confirmed = true;
            if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && checkBannersDistance())
            {
                Transform tr = lastBanner.transform;
                Transform srctr = b_script.transform.parent.gameObject.transform;
                // Moves the last banner toward the new one by the new one's share of the total
                // length, e.g. lengths 2 and 2 with centres at 0 and 2 put it at 1, the middle of
                // both.
                tr.position = tr.position + (srctr.position - tr.position) * (b_script.length / (lastBanner.GetComponentInChildren<bannerScript>().length + b_script.length));
                // Adds the new banner's z scale, converted from its parent's scale into the last
                // banner's parent's scale, so the two lengths add up.
                tr.localScale = tr.localScale + new Vector3(0, 0, srctr.localScale.z) * srctr.parent.localScale.z / tr.parent.localScale.z;
                dS.removeFromList(new string[] { tr.name });
                // The name is rebuilt from the world scale divided by 5, length (z) first and then
                // height (x), the form recreateFromXml parses; the old name's entry is removed
                // from the list and the new one is added.
                tr.name = "Banner_" + (tr.lossyScale.z / 5 ).ToString("0.000", CultureInfo.InvariantCulture) + "x" + (tr.lossyScale.x / 5).ToString("0.000", CultureInfo.InvariantCulture);
                dS.updateItemList(tr.name, tr.name);
                lastBanner.GetComponentInChildren<bannerScript>().listName = tr.name;
                dS.countItems(tr.gameObject);
                // The last banner takes over the added length and this edge as a parent, and the
                // new banner is destroyed.
                lastBanner.GetComponentInChildren<bannerScript>().length += b_script.length;
                lastBanner.GetComponentInChildren<bannerScript>().addParent(this);
                Destroy(b_script.transform.parent.gameObject);
            }
            else
            {
                // Without Shift, or when the ends do not touch, the new banner becomes lastBanner,
                // is set to normal and gets its list name.
                lastBanner = b_script.transform.parent.gameObject;
                b_script.normal();
                b_script.listName = childBannerName;
            }
        }
    }

    bool checkBannersDistance()
    {
        if (lastBanner == null) return false;
        Vector3 distVect = childBanner.transform.position - lastBanner.transform.position;
        // Distance between the centres minus both half-lengths, e.g. lengths 2 and 2 with centres
        // 2 apart give 0, so the banners meet end to end; anything under 0.1 counts as touching.
        float dist = Mathf.Abs(distVect.magnitude - b_script.length / 2 - lastBanner.GetComponentInChildren<bannerScript>().length / 2);
        Debug.Log(dist.ToString("0.000"));
       
        if (dist < 0.1f)
        {
            return true;
        }
        return false;
    }
    public void OnMouseEnter()
    {//Curson in
        // A preview is built only on an empty edge that is not yet confirmed.
        if (transform.childCount == 0 && confirmed == false)
        {
            Quaternion r = transform.rotation;
            Vector3 parentPosition = transform.position;
            RaycastHit feetRaycast = new RaycastHit();
            GameObject model = transform.parent.FindChild("model").gameObject;
            Vector3 modelCenter = model.renderer.bounds.center;
            if (Physics.Raycast(modelCenter, -Vector3.up, out feetRaycast))
            {//Выяснили есть ли под нами опоры вышки		
                Transform feetTransform = feetRaycast.transform;
                float[] angles = new float[p_script.connects.Length];
                if (feetTransform.name == "model" && feetTransform.parent.gameObject.GetComponent<itemManager>().length > 0.75f)//0.5 feet height,0.25 vertical  column
                {//Все рассчеты завязанны на ширину вышки принятую за единицу
                    childBanner = (GameObject)Instantiate(banner);
                    float length_child = p_script.length;
					// For example, an edge at y 3 over a hit at y 0 with margins of 0.1 each gives
					// 3 - 0.75 - 0.2 = 2.05.
					float heigth_child = transform.position.y - feetRaycast.transform.position.y - 0.5f - 0.25f - bannerMarginTop - bannerMarginBottom;//Высота баннера 1 - вычитаемые высоты
                    float xOffset = -0.375f;
                    float rotationY = 0;
                    // Control adds 1.5 to both height and length and moves the offset to the other
                    // side; a z of 270 flips the offset again and turns the banner 180 on y.
                    if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                    {
                        heigth_child = heigth_child + 1.5f;
                        length_child = length_child + 1.5f;
                        xOffset = -xOffset;
                    }
                    float roundZ = Mathf.Round(transform.rotation.eulerAngles.z);

                    if (roundZ == 270)
                    {//Если вышка несколько выше, разворачиваем баннер по оси Y и заменяем сдвиг на проивоположный
                        rotationY = 180f;
                        xOffset = -xOffset;
                    }
                 

                    // Divides out the scales of the edge and its parent, the same way
                    // recreateFromXml does, so the local scale equals the banner size.
                    float scaleX = 1 / transform.localScale.x *
                    (1 / transform.parent.localScale.x);
                    float scaleZ = 1 / transform.localScale.z *
                    (1 / transform.parent.localScale.z);

                    // The size is stored divided by 5 with a decimal point whatever the player's
                    // culture, e.g. a length of 2 and a height of 1.5 give "_0.400x0.300".
                    string aClass = "_" + (length_child / 5).ToString("0.000", CultureInfo.InvariantCulture) + "x" + (heigth_child / 5).ToString("0.000", CultureInfo.InvariantCulture);
                    childBannerName = childBanner.name + aClass;
                    childBannerName = childBannerName.Replace ("(Clone)", string.Empty);
                    childBanner.name = childBannerName;
                    childBanner.transform.parent = transform;
                    childBanner.transform.localPosition = new Vector3(xOffset * scaleX, 0.2f, 0);
                    childBanner.transform.localScale = new Vector3(heigth_child * scaleX, 1, length_child * scaleZ);
                    childBanner.transform.localEulerAngles = new Vector3(0f, rotationY, 0f);

                    b_script = (bannerScript)childBanner.GetComponentInChildren(typeof(bannerScript));
                    // The preview is set to ghost, and its length is kept for the merge maths in
                    // OnMouseDown and checkBannersDistance.
                    b_script.ghost();
                    b_script.addParent(this);
                    b_script.length = length_child;
                }
            }
        }
    }

    public void OnMouseExit()
    {
        // Leaving without a click destroys the preview; a confirmed banner stays.
        if (childBanner != null && confirmed == false)
        {
            Destroy(childBanner);
            childBanner = null;
        }
    }
    public void Start()
    {
        // Caches the drawStand, the banner prefab, the margins and the parent's itemManager, whose
        // length sets the banner length.
        dS = (drawStand)GameObject.Find("mainPlane").GetComponent(typeof(drawStand));
        banner = dS.banner;
        bannerMarginSide = dS.bannerMarginSide;
        bannerMarginTop = dS.bannerMarginTop;
        bannerMarginBottom = dS.bannerMarginBottom;

        p_script = (itemManager)gameObject.transform.parent.gameObject.GetComponent(typeof(itemManager));


    }
}
