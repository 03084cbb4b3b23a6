/*
 * Serves localized text from the bundled lang resource, parsed once, reading the child element
 * named by suffix. suffix also maps the language to a numeric id and decides whether ordinal
 * endings are added.
 */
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
		// Any unlisted code maps to 0, the same as en.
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
		// Takes the first element with the tag, then its child named after suffix, then that
		// child's text attribute.
		return getXMLFile().GetElementsByTagName(_tag)[0].SelectSingleNode(suffix).Attributes["text"].Value;
	}
	
	public static string addPosSuffix(int _pos)
	{
		// Only English adds an ending, so 112 gives 112th because 112 % 100 is 12.
		if (suffix == "en") {
			// 11th, 12th and 13th keep "th"; 21st, 22nd and 23rd do not.
			if(_pos % 10 == 1 && _pos % 100 != 11){return _pos + "st";}
			if(_pos % 10 == 2 && _pos % 100 != 12){return _pos + "nd";}
			if(_pos % 10 == 3 && _pos % 100 != 13){return _pos + "rd";}
			return _pos + "th";			
		}else{
			return _pos.ToString();
		}
	}
	
}
