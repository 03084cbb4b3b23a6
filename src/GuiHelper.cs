/*
 * Static IMGUI helpers built on HelperFuncs.yetiRectPrecent: one draws outlined text, the other
 * tests whether a rect would fall on screen.
 */
using UnityEngine;

public class GuiHelper
{
    public static void outlinedLabel(Texture2D _texture, float _percentage, string _posX, string _posY, float _perX, float _perY, float _widthX, float _widthY, GUIStyle _fontGuiStyle, Color _outLineColor, Color _color, string _text)
    {
        // Four copies are drawn in the outline colour, at ±_widthX across and at +2×_widthY or
        // -_widthY down (all screen-width fractions), then the text on top. The style keeps _color
        // as its text colour afterwards.
        _fontGuiStyle.normal.textColor = _outLineColor;
        GUI.Label(HelperFuncs.yetiRectPrecent(_texture, _percentage, _posX, _posY, (_perX + _widthX), (_perY + (_widthY * 2f))), _text, _fontGuiStyle);
        GUI.Label(HelperFuncs.yetiRectPrecent(_texture, _percentage, _posX, _posY, _perX + _widthX, _perY - _widthY), _text, _fontGuiStyle);
        GUI.Label(HelperFuncs.yetiRectPrecent(_texture, _percentage, _posX, _posY, (_perX - _widthX), (_perY + (_widthY * 2f))), _text, _fontGuiStyle);
        GUI.Label(HelperFuncs.yetiRectPrecent(_texture, _percentage, _posX, _posY, _perX - _widthX, _perY - _widthY), _text, _fontGuiStyle);
        _fontGuiStyle.normal.textColor = _color;
        GUI.Label(HelperFuncs.yetiRectPrecent(_texture, _percentage, _posX, _posY, _perX, _perY), _text, _fontGuiStyle);
    }

    public static bool checkYetiRect(Texture2D _texture, float _percentage, string _posX, string _posY, float _perX, float _perY)
    {
        Rect r = HelperFuncs.yetiRectPrecent(_texture, _percentage, _posX, _posY, _perX, _perY);
        
        // Returns true unless the rect lies wholly past one edge; a rect that just touches an
        // edge, such as x equal to Screen.width, still counts.
        if(r.x > Screen.width)
        {
            return false;
        }
        if(r.x + r.width < 0)
        {
            return false;
        }
        if(r.y > Screen.height)
        {
            return false;
        }
        if(r.y + r.height < 0)
        {
            return false;
        }
        return true;
    }
}
