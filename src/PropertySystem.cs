/*
 * Reads and writes the player's property counts as XML. Until SetCoffeNum first writes
 * properties.xml under persistentDataPath, GetProperty reloads the bundled properties resource and
 * overwrites the PlayerPrefs copy. Once the file exists, GetProperty reads the PlayerPrefs copy
 * instead, so the file's presence decides the source and its contents are never read back.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.IO;
public class PropertySystem : XmlDocument {

    public static List<Property> GetProperty()
    {
        XmlDocument doc = new XmlDocument();
        // Clearing XmlResolver stops the parser from resolving external DTDs or entities.
        doc.XmlResolver = null;
        string filePath = Application.persistentDataPath + "/properties.xml";
        if (!File.Exists(filePath)){
            var ta = Resources.Load<TextAsset>("properties");
            doc.LoadXml(ta.text);
            PlayerPrefs.SetString("properties", ta.text);
        }
        else{
            string xmlText = PlayerPrefs.GetString("properties");
            doc.LoadXml(xmlText);
        }
        //遍历.
        XmlElement root = doc.DocumentElement;
        // Only direct property children of the root are read; an absent attribute comes back as an
        // empty string.
        XmlNodeList list = root.SelectNodes("property");
        List<Property> propertyArray = new List<Property>();
        foreach (XmlElement ele in list)
        {

            Property property = new Property();
            property.id = ele.GetAttribute("propertyid");
            property.coffenum = ele.GetAttribute("coffenum");
            property.dianum = ele.GetAttribute("dianum");
            propertyArray.Add(property);
        }
        return propertyArray;
    }

    /// <summary>
    /// Changes the PlayerPrefs copy that GetProperty reads once the file exists, and saves the file.
    /// </summary>
    public static void SetCoffeNum(string num)
    {
        //加载Xml文件.
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        string filePath = Application.persistentDataPath + "/properties.xml";
        // Starts from the PlayerPrefs copy, so GetProperty must have seeded it first.
        doc.LoadXml(PlayerPrefs.GetString("properties"));

        //遍历.
        XmlElement root = doc.DocumentElement;
        XmlNodeList list = root.SelectNodes("property");
        foreach (XmlElement ele in list)
        {
           
            // Every property element gets the same coffee count.
            ele.SetAttribute("coffenum", num);

        }
        // Writing the file switches GetProperty over to the PlayerPrefs copy, which the next line
        // updates.
        doc.Save(filePath);
        PlayerPrefs.SetString("properties", doc.OuterXml);
    }
}
