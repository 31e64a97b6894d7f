/*
 * Saves the stand built in the scene to an XML file, rebuilds a stand from such a file, and writes
 * a plain-text part list. Start reads the drawStand on mainPlane and builds two parallel lists,
 * prefabs and prefabNames. Saving and loading both rely on these lists. saveToXml writes one
 * element for each matching piece under standContainer, holding its position, its rotation and the
 * banners hung on its edges. recreateFromXml looks each prefab name up again and instantiates that
 * prefab. open hands a file dialog to ImageFileFinder, and OpenFile loads the chosen file. save
 * must set savedata before SaveFile writes anything, and OnGUI then shows the saved path until a
 * key is pressed.
 */
using System;
using System.IO;
using System.Globalization;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class XmlReadWrite : MonoBehaviour
{

    /// <summary>
    /// File filter for the dialog; Start wraps it into params1, so changing it after Start does not
    /// change what open passes on.
    /// </summary>
    public string ext = "*.xml";
    public GUISkin skin1;
    /// <summary>
    /// Banner prefab copied from drawStand in Start; recreateFromXml instantiates it once for every
    /// saved banner.
    /// </summary>
    GameObject banner;
    drawStand dS;

    int lang_ind;
    string[] params1;
    /// <summary>
    /// Parallel to prefabs: prefabNames[i] is the name of prefabs[i], and recreateFromXml uses that
    /// same index to pick the prefab for an element name.
    /// </summary>
    List<string> prefabNames;
    List<GameObject> prefabs;
    /// <summary>
    /// Set by save and cleared by SaveFile after writing; while it is false SaveFile does nothing.
    /// </summary>
    bool savedata;
    bool waitfordata;
    /// <summary>
    /// Set after a save; while true OnGUI shows the saved path, and the next key press clears it.
    /// </summary>
    private bool displayMsg = false;
    string path;


    public void Main()
    {

    }
    public void OnGUI()
    {

        int w = Screen.width;
        int h = Screen.height;
        GUI.skin = skin1;

        // Nothing is drawn when running as a web player.
        if (!Application.isWebPlayer)
        {
            if (displayMsg)
            {
                GUI.depth = 0;
                // Flexible spaces on both axes centre the box on the screen; "screenshot" is a
                // style name looked up in skin1.
                GUILayout.BeginArea(new Rect(0f, 0f, Screen.width, Screen.height));
                GUILayout.FlexibleSpace();
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                GUILayout.Box("Сохранено в папке\n" + path + "\nс программой DALVILIA PRIZMA", "screenshot");
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                GUILayout.FlexibleSpace();
                GUILayout.EndArea();
                // The box is redrawn every GUI pass until any key is pressed once.
                if (Input.anyKeyDown)
                    displayMsg = false;
            }
        }
    }


    public void open()
    {
        ImageFileFinder fileFinder = this.gameObject.GetComponent<ImageFileFinder>();
        // The dialog starts in the screenshots folder under the data path, created here if
        // missing; save writes into the same folder.
        string startpath = Application.dataPath + "/screenshots/";
        if (!Directory.Exists(startpath))
            Directory.CreateDirectory(startpath);
        fileFinder.setPath(startpath);
        // The path, the filter and this object are handed over before the window is opened.
        fileFinder.Setup(params1);
        fileFinder.SetGameObject(this.gameObject);
        fileFinder.OpenFileWindow();
    }

    public void save()
    {
        savedata = true;
        // The name carries the current date and time down to the second, so two saves in the same
        // second share one file, which SaveFile then empties and rewrites.
        path = Application.dataPath + "/screenshots/" + "scene" + DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss") + ".xml";
        SaveFile(path);
        // Set after SaveFile returns, so the box shows the path just written.
        displayMsg = true;
    }

    public void OnLevelWasLoaded()
    {
    }

    /// <summary>
    /// The file window is closed (Open or Cancel): the mouse wheel zooms again.
    /// </summary>
    public void FileWindowClosed()
    {
        Cameraorbit.mouseWheel = true;
    }

    public void OpenFile(string openfilepath)
    {
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, loading does not fetch external DTDs or entities named in the file.
        xmlDoc.XmlResolver = null;
        // A path with no file behind it is ignored and the scene stays as it is.
        if (File.Exists(openfilepath))
        {
            xmlDoc.Load(openfilepath);
            recreateFromXml(xmlDoc);
        }
    }

    public void recreateFromXml(XmlDocument xmlDoc)
    {
        // dS.Init runs before any piece from the file is created.
        dS.Init();

        GameObject standContainer = GameObject.Find("standContainer");
        builtupAreaSetup areaScript = (builtupAreaSetup)GameObject.Find("mainPlane").GetComponent(typeof(builtupAreaSetup));
        areaScript.startupMode = false;

        // buildupArea holds areaMin, areaMax and an optional hmax. The stand size is max minus min
        // on x and z, e.g. min 0;0;0 and max 6;0;4 gives a 6 by 4 area.
        XmlNode buldupArea = xmlDoc.GetElementsByTagName("buildupArea")[0];
        if (buldupArea != null)
        {
            String[] areaMin_str = buldupArea.ChildNodes[0].InnerText.Split(';');
            Debug.Log("areaMin_str" + areaMin_str);
            String[] areaMax_str = buldupArea.ChildNodes[1].InnerText.Split(';');
            Debug.Log("areaMax_str" + areaMax_str);
            Vector3 areaMin = new Vector3(UnityBuiltins.parseFloat(areaMin_str[0]), UnityBuiltins.parseFloat(areaMin_str[1]), UnityBuiltins.parseFloat(areaMin_str[2]));
            Vector3 areaMax = new Vector3(UnityBuiltins.parseFloat(areaMax_str[0]), UnityBuiltins.parseFloat(areaMax_str[1]), UnityBuiltins.parseFloat(areaMax_str[2]));
            int bulupAreaChildNodesNr = buldupArea.ChildNodes.Count;
            float hmax = 0;
            // A third child is read as hmax; a file with only areaMin and areaMax gets a height of
            // 8.
            if (bulupAreaChildNodesNr > 2)
            {
                hmax = UnityBuiltins.parseFloat(buldupArea.ChildNodes[2].InnerText);
            }
            else
            {
                hmax = 8;
            }
            dS.setArea(areaMax.x - areaMin.x, areaMax.z - areaMin.z, hmax); //Выставляем габариты стенда
        }

        // Elements are fetched by tag in prefabNames order, so pieces are rebuilt grouped by
        // prefab type rather than in file order; the same index selects the prefab to instantiate.
        for (int prefabNameInd = 0, c = prefabNames.Count; prefabNameInd < c; prefabNameInd++)
        {
            XmlNodeList partObjects = xmlDoc.GetElementsByTagName(prefabNames[prefabNameInd]);
            if (partObjects.Count != 0)//Если элемента с таким изменением нету, то не обрабатываем
            {
                foreach (XmlNode xmlNode in partObjects)
                {
                    XmlNodeList childNodesList = xmlNode.ChildNodes;
                    // Child 0 holds the position and child 1 the Euler angles in degrees, each as
                    // three numbers split on ';', the way saveToXml writes them.
                    String[] coordinate_str = childNodesList[0].InnerText.Split(';');//Парсим координаты
                    Vector3 coordinates = new Vector3(UnityBuiltins.parseFloat(coordinate_str[0]), UnityBuiltins.parseFloat(coordinate_str[1]), UnityBuiltins.parseFloat(coordinate_str[2]));
                    String[] rotation_str = childNodesList[1].InnerText.Split(';');
                    Quaternion rotation = Quaternion.Euler(UnityBuiltins.parseFloat(rotation_str[0]), UnityBuiltins.parseFloat(rotation_str[1]), UnityBuiltins.parseFloat(rotation_str[2]));

                    GameObject instantiatedPrefab = (GameObject)UnityEngine.Object.Instantiate(prefabs[prefabNameInd], coordinates, rotation); //Создаем сам префаб не обрабатывая дальнейшие дочерние элементы
                    // Dropping "(Clone)" keeps the name equal to an entry of prefabNames, so the
                    // next save finds the piece again.
                    instantiatedPrefab.name = instantiatedPrefab.name.Replace("(Clone)", string.Empty);
                    manipulate mp1 = (manipulate)instantiatedPrefab.GetComponentInChildren(typeof(manipulate));
                    // The piece is marked registered and approved before init and normal run, and
                    // is parented under standContainer, the object saveToXml scans.
                    mp1.registered = true;
                    mp1.approved = true;
                    instantiatedPrefab.transform.parent = standContainer.transform;
                    instantiatedPrefab.GetComponent<itemManager>().detectBorderCollision = true;
                    mp1.init();
                    mp1.normal();
                    int childNodesCount = childNodesList.Count;
                    // Children from index 2 on are parentElement nodes; their name attribute is
                    // used with transform.Find to locate the matching child of the piece, such as
                    // an edge.
                    for (int j = 2; j < childNodesCount; j++)
                    {
                        String child1 = childNodesList[j].Attributes[0].Value;
                        Transform childTransform = instantiatedPrefab.transform.Find(child1);
                        foreach (XmlNode borderItemData in childNodesList[j].ChildNodes)
                        {
                            string borderObjectName = borderItemData.Attributes[0].Value;
                            Debug.Log(child1);
                            Debug.Log(borderObjectName);
                            String[] coordinates_child = borderItemData.ChildNodes[0].InnerText.Split(';');//Парсим координаты
                            Debug.Log(borderItemData.ChildNodes[0].InnerText);
                            String[] rotation_child = borderItemData.ChildNodes[1].InnerText.Split(';');
                            Vector3 childCoordinates = new Vector3(UnityBuiltins.parseFloat(coordinates_child[0]), UnityBuiltins.parseFloat(coordinates_child[1]), UnityBuiltins.parseFloat(coordinates_child[2]));
                            Quaternion childRotation = Quaternion.Euler(UnityBuiltins.parseFloat(rotation_child[0]), UnityBuiltins.parseFloat(rotation_child[1]), UnityBuiltins.parseFloat(rotation_child[2]));
                            // Only entries whose names start with "Bann" are rebuilt; any other
                            // entry is read and then skipped.
                            if (borderObjectName.Substring(0, 4) == "Bann")
                            {
                                String childBannerName = borderObjectName.Split('/')[0];
                                // The part before any '/' loses its first seven characters, e.g.
                                // "Banner_0.400x0.300" gives "0.400x0.300"; times 5 that is a
                                // length of 2 on z and a height of 1.5 on x, matching how
                                // bannerEdge names and scales banners.
                                String bannerSize_str = childBannerName.Substring(7);
                                GameObject childBanner = (GameObject)UnityEngine.Object.Instantiate(banner, childCoordinates, childRotation);
                                float depth_child = UnityBuiltins.parseFloat(bannerSize_str.Split('x')[0]) * 5;
                                float width_child = UnityBuiltins.parseFloat(bannerSize_str.Split('x')[1]) * 5;
                                // Divides out the scale of the edge and of its parent, e.g. an
                                // edge scaled 0.5 under a piece scaled 2 gives 1, so the banner's
                                // local scale equals its intended size.
                                float scaleX = 1 / childTransform.localScale.x * (1 / childTransform.parent.localScale.x);
                                float scaleZ = 1 / childTransform.localScale.z * (1 / childTransform.parent.localScale.z);
                                childBanner.name = childBannerName;
                                childBanner.transform.parent = childTransform;
                                // The world position is assigned again after parenting, so the
                                // banner sits exactly at the saved coordinates.
                                childBanner.transform.position = childCoordinates;
                                childBanner.transform.localScale = new Vector3(width_child * scaleX, 1, depth_child * scaleZ);

                                bannerScript childBannerScript = (bannerScript)childBanner.GetComponentInChildren(typeof(bannerScript));
                                childBannerScript.listName = childBannerName;
                                // Adds the banner to the drawStand item list under its size name.
                                dS.updateItemList(childBannerName, childBannerName);

                                string newCHildName = "r_" + bannerSize_str;
                                foreach (Transform bannerChildren in childBanner.transform)
                                {
                                    // String.Replace swaps every "r" in each child's name, e.g. a
                                    // child named "r" becomes "r_0.400x0.300".
                                    bannerChildren.name = bannerChildren.name.Replace("r", newCHildName);
                                }
                                childBannerScript.registered = true;

                                string texturePath = null;
                                // Child 2 holds the front texture path and child 3 the back one;
                                // each non-empty path is loaded by a coroutine on the banner
                                // script, with side 0 for the front and 1 for the back.
                                if (borderItemData.ChildNodes[2] != null)
                                {
                                    texturePath = borderItemData.ChildNodes[2].InnerText;
                                    if (texturePath != string.Empty)
                                    {
                                        childBannerScript.StartCoroutine(childBannerScript.setTexture(texturePath, 0));
                                    }
                                }
                                if (borderItemData.ChildNodes[3] != null)
                                {
                                    texturePath = borderItemData.ChildNodes[3].InnerText;
                                    if (texturePath != string.Empty)
                                    {
                                        childBannerScript.StartCoroutine(childBannerScript.setTexture(texturePath, 1));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Items are counted once, after every piece and banner exists.
        dS.countItems(standContainer);
    }

    public void SaveFile(string savefilepath)
    {
        // Without a prior call to save, nothing is written.
        if (savedata == true)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            XmlElement root = null;
            // An existing file is reused with its root emptied (RemoveAll drops both its children
            // and its attributes); otherwise a declaration and a "standdata" root are created.
            // saveToXml then appends to that root.
            if (File.Exists(savefilepath))
            {
                xmlDoc.Load(savefilepath);
                xmlDoc.DocumentElement.RemoveAll();
            }
            else
            {
                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", null, null);
                xmlDoc.AppendChild(xmldecl);
                root = xmlDoc.CreateElement("standdata");
                xmlDoc.AppendChild(root);
            }
            xmlDoc = saveToXml(xmlDoc);
            xmlDoc.Save(savefilepath);
            // Clearing the flag means a further SaveFile call writes nothing until save sets it
            // again.
            savedata = false;
        }
    }

    public void saveSpec(string path)
    {
        // The extension is cut only when the last '.' comes after the last '/' or '\', e.g.
        // "dir/scene.xml" gives "dir/scene_partList.txt" and "my.dir/scene" gives
        // "my.dir/scene_partList.txt".
        int extensionIndex = path.LastIndexOf('.');
        string basePath = extensionIndex > path.LastIndexOfAny(new char[] { '/', '\\' }) ? path.Substring(0, extensionIndex) : path;
        string filePath = basePath + "_partList.txt";

        StreamWriter writer = new StreamWriter(filePath);
        // The two lists are read in parallel, the count at index i belonging to the name at index
        // i; each line reads like "Banner_0.400x0.300 :   2 pcs.", and postNote ends the file.
        Boo.Lang.List<string> list = dS.GetList();
        Boo.Lang.List<int> list_count = dS.GetListCount();
            int c = list.Count;
            for (int i = 0; i < c; ++i)
            {
                int some_val = list_count[i];
                writer.WriteLine(list[i] + " :   " + some_val.ToString() + " pcs.");
            }
            writer.WriteLine(dS.postNote);
        
        writer.Flush();
        writer.Close();
    }

    public XmlDocument saveToXml(XmlDocument xmlDoc)
    {
        XmlElement root = xmlDoc.DocumentElement;
        //===========Area element start ============
        builtupAreaSetup areaScript = (builtupAreaSetup)GameObject.Find("mainPlane").GetComponent(typeof(builtupAreaSetup));
        XmlElement buldupArea = xmlDoc.CreateElement("buildupArea");
        XmlElement areaMin = xmlDoc.CreateElement("areaMin");
        XmlElement areaMax = xmlDoc.CreateElement("areaMax");
        XmlElement hMax = xmlDoc.CreateElement("hmax");
        // Numbers are written with a decimal point whatever the player's culture, as the reader
        // parses them; it splits on ';'.
        areaMin.InnerText = areaScript.currentBounds.min.x.ToString(".0000000", CultureInfo.InvariantCulture) + ";" + areaScript.currentBounds.min.y.ToString(".0000000", CultureInfo.InvariantCulture) + ";" + areaScript.currentBounds.min.z.ToString(".0000000", CultureInfo.InvariantCulture);
        areaMax.InnerText = areaScript.currentBounds.max.x.ToString(".0000000", CultureInfo.InvariantCulture) + ";" + areaScript.currentBounds.max.y.ToString(".0000000", CultureInfo.InvariantCulture) + ";" + areaScript.currentBounds.max.z.ToString(".0000000", CultureInfo.InvariantCulture);
        hMax.InnerText = dS.hmax.ToString(".0000000", CultureInfo.InvariantCulture);
        buldupArea.AppendChild(areaMin);
        buldupArea.AppendChild(areaMax);
        buldupArea.AppendChild(hMax);
        root.AppendChild(buldupArea);
        //===========Area element end ==============

        Component[] prefabsTransforms = GameObject.Find("standContainer").GetComponentsInChildren(typeof(Transform));
        //Заполняем родительские элементы
        foreach (Transform prefabTransform in prefabsTransforms)
        {
            String objectName = prefabTransform.name.Replace("(Clone)", string.Empty);
            if (prefabNames.Contains(objectName))
            {
                XmlElement obj = xmlDoc.CreateElement(objectName);
                XmlElement position = xmlDoc.CreateElement("position");
                Vector3 pos = prefabTransform.transform.position;
                position.InnerText = pos.x.ToString(".0000000", CultureInfo.InvariantCulture) + ";" + pos.y.ToString(".0000000", CultureInfo.InvariantCulture) + ";" + pos.z.ToString(".0000000", CultureInfo.InvariantCulture);
                XmlElement rotation = xmlDoc.CreateElement("rotation");
                // Euler angles in degrees, which recreateFromXml turns back into a rotation with
                // Quaternion.Euler.
                Vector3 rot = prefabTransform.transform.rotation.eulerAngles;
                rotation.InnerText = rot.x.ToString(".0000000", CultureInfo.InvariantCulture) + ";" + rot.y.ToString(".0000000", CultureInfo.InvariantCulture) + ";" + rot.z.ToString(".0000000", CultureInfo.InvariantCulture);
                obj.AppendChild(position);
                obj.AppendChild(rotation);
                //Заполняем дочерние элементы
                foreach (Transform child in prefabTransform)
                {
                    // Only children that hold something become parentElement nodes, named after
                    // the child so recreateFromXml can find it again.
                    if (child.childCount > 0)
                    {
                        XmlElement parentElement = xmlDoc.CreateElement("parentElement");
                        parentElement.SetAttribute("name", child.name);
                        // Each grandchild of an edge, e.g. each banner on it, gets its own
                        // childElement, which recreateFromXml rebuilds one by one.
                        foreach (Transform childrenchild in child)
                        {
                            XmlElement childElement = xmlDoc.CreateElement("childElement");
                            childElement.SetAttribute("name", childrenchild.name);
                            XmlElement childPosition = xmlDoc.CreateElement("childPosition");
                            Vector3 cPos = childrenchild.transform.position;
                            // Child positions keep three decimals; rotations use "00" with the
                            // current culture, whole degrees, e.g. 89.6 is written as "90".
                            childPosition.InnerText = cPos.x.ToString(".000", CultureInfo.InvariantCulture) + ";" + cPos.y.ToString(".000", CultureInfo.InvariantCulture) + ";" + cPos.z.ToString(".000", CultureInfo.InvariantCulture);
                            XmlElement childRotation = xmlDoc.CreateElement("childRotation");
                            Vector3 cRot = childrenchild.transform.rotation.eulerAngles;
                            childRotation.InnerText = cRot.x.ToString("00") + ";" + cRot.y.ToString("00") + ";" + cRot.z.ToString("00");
                            childElement.AppendChild(childPosition);
                            childElement.AppendChild(childRotation);
                            //добавляем дочерние к дочерним элементы
                            if (childrenchild.name.Substring(0, 4) == "Bann")
                            {
                                bannerScript banner = (bannerScript)childrenchild.GetComponentInChildren(typeof(bannerScript));
                                XmlElement childTexture = xmlDoc.CreateElement("childTexture");
                                childTexture.InnerText = banner.texturePath;
                                childElement.AppendChild(childTexture);
                                XmlElement backsideChildTexture = xmlDoc.CreateElement("backsideChildTexture");
                                backsideChildTexture.InnerText = banner.backsideTexturePath;
                                childElement.AppendChild(backsideChildTexture);
                            }
                            parentElement.AppendChild(childElement);
                        }
                        //Добавляем детей первого уровня
                        obj.AppendChild(parentElement);


                    }
                }
                root.AppendChild(obj);
            }
        }
        // Logs the whole document before it goes back to SaveFile.
        Debug.Log("xml\n " + xmlDoc.OuterXml);
        return xmlDoc;
    }
    public void setLang(int ind)
    {
        lang_ind = ind;
    }

    public void Start()
    {
        // The prefab list is built from drawStand in the order feet, lengths, arcs, extras, and
        // prefabNames is filled in that same order.
        dS = (drawStand)GameObject.Find("mainPlane").GetComponent(typeof(drawStand));

        prefabs = new List<GameObject>();
        prefabs.AddRange(dS.feet);
        prefabs.AddRange(dS.lengths);
        prefabs.AddRange(dS.arcs);
        prefabs.AddRange(dS.extras);

        banner = dS.banner;
        prefabNames = new List<String>();
        foreach (GameObject prefab in prefabs)
        {
            prefabNames.Add(prefab.name);
        }
        params1 = new string[] { ext };
    }
}
