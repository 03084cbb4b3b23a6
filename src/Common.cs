using UnityEngine;

/// <summary>
/// State shared by the menus and the race. The saved pilot, plane, skin and controller are read
/// from GameData's status values when the class is first used.
/// </summary>
public class Common
{
	public static string mainMenuState = "pilotSelect";
	public static bool dialogActive = false;
	public static int controllerSelection = GameData.getStatusValue("controller");
	public static int controllerType = 1;
	public static bool controllerRightHanded = true;
	// 0 means no level is selected.
	public static int selectedLevel = 0;
	public static int selectedCharId = GameData.getStatusValue("char");
	public static int selectedPlaneId = GameData.getStatusValue("plane");
	private static int selectedPlaneSkinId = GameData.getStatusValue("skin");

	public static int getSelectedPlaneSkinId()
	{
		return selectedPlaneSkinId;
	}

	/// <summary>
	/// "next" and "prev" step by i, any other type sets the id to i.
	/// </summary>
	public static void setSelectedPlaneSkinId(int i, string _type = "equal")
	{
		if(_type == "next")
		{
			selectedPlaneSkinId += i;
		}else if(_type == "prev")
		{
			selectedPlaneSkinId -= i;
		}else
		{
			selectedPlaneSkinId = i;
		}
	}

	public static string getCharNameFromId(int _charId)
	{
		return ((AllTypes.pilots)_charId).ToString();
	}

	public static int getIdFromCharName(string _charName)
	{
		return (int)System.Enum.Parse(typeof(AllTypes.pilots), _charName);
	}
}
