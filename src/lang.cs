using UnityEngine;
using System.Xml;

public class lang
{
	private static XmlDocument XMLFile;

	public static string suffix = "en";
	
	public static XmlDocument getXMLFile()
	{
		if(XMLFile == null)
		{
			lang.loadLang();
		}
		return XMLFile;
	}
	
	private static void loadLang()
	{
		XMLFile = new XmlDocument();
		TextAsset txt = (TextAsset)Resources.Load("lang", typeof(TextAsset));
		XMLFile.LoadXml(txt.text);  			
	}

	public static int getLangId()
	{
		if (suffix == "en") {
			return 0;
		}else if (suffix == "tr") {
			return 1;
		} else if (suffix == "de") {
			return 2;
		} else if (suffix == "es") {
			return 3;
		}else if (suffix == "it") {
			return 4;
		}else if (suffix == "fr") {
			return 5;
		}else{
			return 0;
		}
	}
	
	public static string getText(string _tag)
	{
		return getXMLFile().GetElementsByTagName(_tag)[0].SelectSingleNode(suffix).Attributes["text"].Value;
	}
	
	public static string addPosSuffix(int _pos)
	{
		if (suffix == "en") {
			if(_pos == 1){return "1st";}
			if(_pos == 2){return "2nd";}
			if(_pos == 3){return "3rd";}
			return _pos + "th";			
		}else{
			return _pos.ToString();
		}
	}
	
}
