/*
 * Reads game tuning from the bundled settings resource, parsed once into a static document by
 * settingsFile and never written back. Chars and planes are picked by their position among
 * settings/char or settings/plane nodes, not by an id attribute. Skill values are picked by child
 * index, so the order of nodes in the resource defines the ids. Lookups out of range return 0, or
 * an array holding a single null for getPlaneSkin.
 */
using UnityEngine;
using System;
using System.Xml;

public class Settings
{
	/// <summary>
	/// Loaded lazily, so the resource is parsed once per run.
	/// </summary>
	private static XmlDocument XMLFile;
	
	public static XmlDocument settingsFile()
	{
		if(XMLFile == null)
		{
			Settings.loadSettings();
		}
		return XMLFile;
	}

	
	private static void loadSettings()
	{
		XMLFile = new XmlDocument();
		TextAsset txt = (TextAsset)Resources.Load("settings", typeof(TextAsset));
		XMLFile.LoadXml(txt.text);  			
	}
	
	/// <summary>
	/// Returns the price of the char at position _charId, or 0 when there are fewer chars.
	/// </summary>
	public static int getCharPrice(int _charId)
	{
		XmlNodeList charNode = settingsFile().SelectNodes("settings/char");		
		int index = 0;
		foreach (XmlNode node in charNode)
		{
			if(index == _charId)
			{
				return Convert.ToInt32(node.Attributes["price"].Value);
			}			
			index++;
		}
		return 0;
	}
	
	/// <summary>
	/// _skill picks a child of the char by index, and _type names the attribute read from that
	/// child.
	/// </summary>
	public static int getCharSkill(int _charId, int _skill, string _type)
	{
		XmlNodeList charNode = settingsFile().SelectNodes("settings/char");		
		int index = 0;
		foreach (XmlNode node in charNode)
		{
			if(index == _charId)
			{								
				return Convert.ToInt32(node.ChildNodes[_skill].Attributes[_type].Value);
			}			
			index++;
		}
		return 0;
	}	
	
	//Planes.
	public static int getPlanePrice(int _planeId)
	{
		XmlNodeList planeNode = settingsFile().SelectNodes("settings/plane");		
		int index = 0;
		foreach (XmlNode node in planeNode)
		{
			if(index == _planeId)
			{
				return Convert.ToInt32(node.Attributes["price"].Value);
			}			
			index++;
		}
		return 0;
	}
	
	
	/// <summary>
	/// The plane is chosen by position but the skin by its id attribute; returns 0 when either is
	/// missing.
	/// </summary>
	public static int getPlaneSkinPrice(int _planeId, int _skinId)
	{
		XmlNodeList planeNode = settingsFile().SelectNodes("settings/plane");		
		int index = 0;
		foreach (XmlNode node in planeNode)
		{
			if(index == _planeId)
			{
				XmlNodeList skinNode = node.SelectNodes("planeSkin");
				foreach (XmlNode sNode in skinNode)
				{
					if(Convert.ToInt32(sNode.Attributes["id"].Value) == _skinId)
					{
						return Convert.ToInt32(sNode.Attributes["price"].Value);
					}
				}								
			}			
			index++;
		}		
		return 0;
	}
	
	public static int getPlaneSkill(int _planeId, int _skill, string _type)
	{
		XmlNodeList planeNode = settingsFile().SelectNodes("settings/plane");		
		int index = 0;
		foreach (XmlNode node in planeNode)
		{
			if(index == _planeId)
			{
				
				return Convert.ToInt32(node.ChildNodes[_skill].Attributes[_type].Value);
			}			
			index++;
		}
		return 0;
	}


	//Plane Skins.
	public static string getSkillXMLTag(int i)
	{
		if(i == 0){
			return "speed";
		}else if (i == 1) {
			return "acc";
		}else if (i == 2) {						
			return "handle";
		}else{
			return "nitro";
		}                         
	}
	
	/// <summary>
	/// Picks the skin by position among planeSkin nodes and returns the name attributes of its
	/// planeMaterail children in order. Without a match, the result is the initial one-element
	/// array holding null.
	/// </summary>
	public static string[] getPlaneSkin(int _planeId, int _skinNo)
	{
		string[] materials = new string[1];
		XmlNodeList planeNode = settingsFile().SelectNodes("settings/plane");		
		int index = 0;
		int sIndex = 0;int mIndex = 0;
		foreach (XmlNode node in planeNode)
		{
			if(index == _planeId)
			{
				XmlNodeList planeSkinNode = node.SelectNodes("planeSkin");
				sIndex = 0;
				foreach (XmlNode sNode in planeSkinNode)
				{
					if(sIndex == _skinNo)
					{
						XmlNodeList planeMatNode = sNode.SelectNodes("planeMaterail");						
						materials = new string[planeMatNode.Count];
						mIndex = 0;
						foreach (XmlNode mNode in planeMatNode)
						{
							materials[mIndex] = mNode.Attributes["name"].Value;
							mIndex++;
						}
					}
					sIndex++;
				}
			}			
			index++;
		}		
		return materials;
	}
	
	/// <summary>
	/// Returns 0 when _planeId is past the last plane.
	/// </summary>
	public static int getPlaneSkinCount(int _planeId)
	{
		int skinCount = 0;
		XmlNodeList planeNode = settingsFile().SelectNodes("settings/plane");		
		int index = 0;		
		foreach (XmlNode node in planeNode)
		{
			if(index == _planeId)
			{
				XmlNodeList planeSkinNode = node.SelectNodes("planeSkin");
				skinCount = planeSkinNode.Count;				
			}			
			index++;
		}		
		return skinCount;
	}


}
