/*
 * Keeps the player's save data as one XML document in a static field. gameDataFile loads it
 * lazily, from persistentDataPath or, when that file is absent or regeneration is asked, from the
 * bundled gamedata resource, which is then written out. Getters and setters find level, plane and
 * char nodes by their id attribute and read or change attributes. Every setter saves the whole
 * document at once. Purchases append new nodes at fixed child positions of the root element, so
 * the order of sections in the file matters.
 */
using UnityEngine;
using System;
using System.Xml;
using System.IO;

public class GameData
{
    /// <summary>
    /// Cached document, null until the first gameDataFile call and then shared by every method.
    /// </summary>
    static XmlDocument gameDataXML;
    /// <summary>
    /// Full path of the save file, set in generateGameData and reused by every Save.
    /// </summary>
    static string fileGameData;

    /// <summary>
    /// Builds the document on first use, so callers never need to call generateGameData themselves.
    /// </summary>
    public static XmlDocument gameDataFile()
    {
        if(gameDataXML == null)
        {
            GameData.generateGameData();
        }
        return gameDataXML;
    }

    /// <summary>
    /// With _regenerate true, the saved file is ignored and overwritten by a fresh copy of the
    /// bundled resource, which discards saved progress.
    /// </summary>
    public static void generateGameData(bool _regenerate = false)
    {
        fileGameData = Application.persistentDataPath + "/gamedata.xml";
        gameDataXML = new XmlDocument();

        if( File.Exists(fileGameData) && !_regenerate )
        {
            gameDataXML.Load(fileGameData);
        }
        else
        {
            //Load gamedata xml file.
            TextAsset txt = (TextAsset)Resources.Load("gamedata", typeof(TextAsset));
            gameDataXML.LoadXml(txt.text);
            // Saving at once means the next launch loads from persistentDataPath instead of the
            // resource.
            gameDataXML.Save(fileGameData);
        }
    }

    /// <summary>
    /// Records a finished run and returns the best time, treating a stored 0 as no record yet. With
    /// 42.5 stored, a current 40 saves and returns 40, while a current 45 leaves 42.5 and returns
    /// it. Returns 0 when no level has the id.
    /// </summary>
    public static float getLevelBestTime(int _levelId, float _currentTime)
    {
        //Find Level by Id.
        XmlNodeList levelNode = gameDataFile().SelectNodes("gamedata/levels/level");
        foreach (XmlNode node in levelNode)
        {
            if (Convert.ToInt32(node.Attributes["id"].Value) == _levelId)
            {
                //Show Best Time.
                float bestTime = Convert.ToSingle(node.Attributes["bestTime"].Value);
                if (bestTime == 0 || _currentTime < bestTime)
                {
                    bestTime = _currentTime;
                    node.Attributes["bestTime"].Value = bestTime.ToString();
                    gameDataFile().Save(fileGameData);
                }
                return bestTime;
            }
        }
        return 0;
    }

    /// <summary>
    /// Reads an integer attribute of the first level with the id, and returns -1 when no level
    /// matches.
    /// </summary>
    public static int getLevelValue(int _levelId, string _att)
    {
        //Find Level by Id.
        XmlNodeList levelNode = gameDataFile().SelectNodes("gamedata/levels/level");
        foreach (XmlNode node in levelNode)
        {
            if (Convert.ToInt32(node.Attributes["id"].Value) == _levelId)
            {
                return Convert.ToInt32(node.Attributes[_att].Value);
            }
        }
        return -1;
    }

    /// <summary>
    /// Sets the attribute on every level with the given id, not only the first, and saves even when
    /// none matched.
    /// </summary>
    public static void setLevelValue(int _levelId, string _att, string _value)
    {
        //Find Level by Id.
        XmlNodeList levelNode = gameDataFile().SelectNodes("gamedata/levels/level");

        foreach (XmlNode node in levelNode)
        {
            if (Convert.ToInt32(node.Attributes["id"].Value) == _levelId)
            {
                //stars = 0 ise level first open'dır.
                if (_att == "stars" && node.Attributes[_att].Value == "0")
                {
                    // The check reads the old value, so the event must be sent before the next
                    // line overwrites it.
                    FBManager.instance.sendLevelFinishedEvent(_levelId);
                }
                node.Attributes[_att].Value = _value;
            }
        }
        gameDataFile().Save(fileGameData);
    }

    /// <summary>
    /// Reads an attribute of the first status element, and returns 0 when that attribute is
    /// missing.
    /// </summary>
    public static int getStatusValue(string att)
    {
        if (gameDataFile().GetElementsByTagName("status")[0].Attributes[att] != null)
        {
            return Convert.ToInt32(gameDataFile().GetElementsByTagName("status")[0].Attributes[att].Value);
        }
        else
            return 0;
    }

    /// <summary>
    /// _type "add" adds _value to the stored number, "substract" subtracts _value from it, and any
    /// other text overwrites it. For example, stored coins 500 with add 10000 become 10500.
    /// </summary>
    public static void setStatusValue(string att, int _value, string _type = "equal")
    {
        if (_type == "add")
        {
            _value += Convert.ToInt32(gameDataFile().GetElementsByTagName("status")[0].Attributes[att].Value);
        }
        else if (_type == "substract")
        {
            _value = Convert.ToInt32(gameDataFile().GetElementsByTagName("status")[0].Attributes[att].Value) - _value;
        }

        gameDataFile().GetElementsByTagName("status")[0].Attributes[att].Value = _value.ToString();
        gameDataFile().Save(fileGameData);
    }

    /// <summary>
    /// Reads the value attribute of the child element named _skill under the plane with the id, and
    /// returns -1 when no plane matches.
    /// </summary>
    public static int getPlaneSkillValue(int _planeId, string _skill)
    {
        //Find Plane by Id.
        XmlNodeList planeNode = gameDataFile().SelectNodes("gamedata/planes/plane");
        foreach (XmlNode node in planeNode)
        {
            if (Convert.ToInt32(node.Attributes["id"].Value) == _planeId)
            {
                return Convert.ToInt32(node.SelectSingleNode(_skill).Attributes["value"].Value);
            }
        }
        return -1;
    }

    /// <summary>
    /// Uses the same three modes as setStatusValue on the skill child's value attribute, and saves
    /// even when no plane matches.
    /// </summary>
    public static void setPlaneSkillValue(int _planeId, string _skill, int _value, string _type = "equal")
    {
        //Find Plane by Id.
        XmlNodeList planeNode = gameDataFile().SelectNodes("gamedata/planes/plane");
        foreach (XmlNode node in planeNode)
        {
            if (Convert.ToInt32(node.Attributes["id"].Value) == _planeId)
            {
                if (_type == "add")
                {
                    node.SelectSingleNode(_skill).Attributes["value"].Value = (Convert.ToInt32(node.SelectSingleNode(_skill).Attributes["value"].Value) + _value) + "";
                }
                else if (_type == "substract")
                {
                    node.SelectSingleNode(_skill).Attributes["value"].Value = (Convert.ToInt32(node.SelectSingleNode(_skill).Attributes["value"].Value) - _value) + "";
                }
                else
                {
                    node.SelectSingleNode(_skill).Attributes["value"].Value = _value + "";
                }
            }
        }
        gameDataFile().Save(fileGameData);
    }

    /// <summary>
    /// A char counts as locked unless a char node with its id exists, so ownership is shown by
    /// presence and not by an attribute.
    /// </summary>
    public static bool getCharLocked(int _charId)
    {
        //Find Char by Id.
        XmlNodeList charNode = gameDataFile().SelectNodes("gamedata/chars/char");		
        foreach (XmlNode node in charNode)
        {		
            if (Convert.ToInt32(node.Attributes["id"].Value) == _charId)
            {						
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Unlocks a char by appending a node to the root's second child, which must be the chars
    /// section; calling it twice appends two nodes.
    /// </summary>
    public static void buyChar(int _charId)
    {
        XmlDocumentFragment xmlDocFrag = gameDataFile().CreateDocumentFragment();
        xmlDocFrag.InnerXml = "<char id='" + _charId + "' ></char>";
        gameDataFile().DocumentElement.ChildNodes.Item(1).AppendChild(xmlDocFrag);
        gameDataFile().Save(fileGameData);
    }

    /// <summary>
    /// Uses the same presence rule as getCharLocked, over plane nodes.
    /// </summary>
    public static bool getPlaneLocked(int _planeId)
    {
        //Find Plane by Id.
        XmlNodeList planeNode = gameDataFile().SelectNodes("gamedata/planes/plane");
        foreach (XmlNode node in planeNode)
        {
            if (Convert.ToInt32(node.Attributes["id"].Value) == _planeId)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A new plane starts with all four skills at 0 and skin 0 owned, and is appended to the root's
    /// third child, which must be the planes section.
    /// </summary>
    public static void buyPlane(int _planeId)
    {
        XmlDocumentFragment xmlDocFrag = gameDataFile().CreateDocumentFragment();
        xmlDocFrag.InnerXml = "<plane id='" + _planeId + "'>"
            + "<speed value='0' /><acc value='0' /><handle value='0' /><nitro value='0' />"
            + "<skins><skin id='0' /></skins>"
            + "</plane>";
        gameDataFile().DocumentElement.ChildNodes.Item(2).AppendChild(xmlDocFrag);
        gameDataFile().Save(fileGameData);
    }

    /// <summary>
    /// Returns locked unless the plane with the id holds a skin with that id; a missing plane also
    /// counts as locked.
    /// </summary>
    public static bool getPlaneSkinLocked(int _planeId, int _skinId)
    {
        //Find Plane by Id.
        XmlNodeList planeNode = gameDataFile().SelectNodes("gamedata/planes/plane");
        foreach (XmlNode node in planeNode)
        {
            if (Convert.ToInt32(node.Attributes["id"].Value) == _planeId)
            {
                XmlNodeList skinNode = node.SelectNodes("skins/skin");
                foreach (XmlNode sNode in skinNode)
                {
                    if (Convert.ToInt32(sNode.Attributes["id"].Value) == _skinId)
                    {
                        return false;
                    }				
                }				
            }			
        }
        return true;
    }

    public static void buyPlaneSkin(int _planeId, int _skinId)
    {
        XmlDocumentFragment xmlDocFrag = gameDataFile().CreateDocumentFragment();
        xmlDocFrag.InnerXml = "<skin id='" + _skinId + "'/>";

        //Find Plane index by Id.
        int planeIndex = 0;
        XmlNodeList planeNode = gameDataFile().SelectNodes("gamedata/planes/plane");
        foreach (XmlNode node in planeNode)
        {
            if (Convert.ToInt32(node.Attributes["id"].Value) == _planeId) { break; }
            planeIndex++;
        }

        // Child 4 of a plane is skins in the layout buyPlane writes (speed, acc, handle, nitro,
        // skins), so every plane node must keep that order.
        gameDataFile().DocumentElement.ChildNodes.Item(2).ChildNodes.Item(planeIndex).ChildNodes.Item(4).AppendChild(xmlDocFrag);
        gameDataFile().Save(fileGameData);
    }

}
