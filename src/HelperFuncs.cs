/*
 * Static helpers for IMGUI layout, number and time text, per-frame easing, and deferred
 * destruction. The yetiRect family turns anchor names and offsets into pixel rects; yetiRectCm
 * uses currentDPI, which stays at 169 until setCurrentDPI finds a positive Screen.dpi.
 */
using UnityEngine;
using System.Collections;

public class HelperFuncs
{
    static float currentDPI = 169f;

    public static void setCurrentDPI()
    {
        // Unity reports 0 when the DPI is unknown, so the previous value is kept.
        if (Screen.dpi > 0)
        {
            currentDPI = Screen.dpi;
        }
    }

    public static float getCurrentDPI()
    {
        return currentDPI;
    }

    public static string convertPosToStr(int i)
    {
        // Only 1, 2 and 3 get their own suffix; any other value, including 0, 11 and 21, gets
        // "th".
        string ord = "th"; // ordinal
        if (i == 1)
            ord = "st";
        else if (i == 2)
            ord = "nd";
        else if (i == 3)
            ord = "rd";

        return (i + ord);
    }

    public static string convertTime(float _time)
    {
        // 75.456 gives minutes 1, seconds 75 % 60 = 15 and hundredths 7545 % 100 = 45, so
        // "01:15:45". Minutes do not wrap, so 125 minutes print as "125".
        float minutes = Mathf.Floor(_time / 60f);
        float seconds = Mathf.Floor(_time) % 60f;
        float fraction = Mathf.Floor(_time * 100f) % 100f;

        return string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, fraction);
    }

    // Asymptotic averaging
    public static float smoothClose(float _source, float _destination, float _dt, float _speed, float _tol = 0.01f)
    {
        float result;

        // Each call covers k = _dt × _speed of the remaining gap. From 0 toward 10 with _dt 0.1
        // and _speed 5, k is 0.5, giving 5 and then 7.5. Within _tol it snaps to the destination,
        // so the approach ends.
        result = (1f - _dt * _speed) * _source + _dt * _speed * _destination;

		if(Mathf.Abs(result - _destination) < _tol)
        {
            return _destination;
        }
        else
        {
            return result;
        }

    }

    public static float linearClose(float _source, float _destination, float _dt, float _speed)
    {
        float result;

        // A fixed step of _dt × _speed toward the destination, clamped so it never passes it: from
        // 0.9 toward 1 with a 0.4 step gives 1, not 1.3.
        result = _source + yetiSign(_destination - _source) * _dt * _speed;

        if (_source < _destination)
        {
            if (result > _destination)
            {
                return _destination;
            }
        }
        else if (_source > _destination)
        {
            if (result < _destination)
            {
                return _destination;
            }
        }
        else
        {
            return _destination;
        }

        return result;
    }

    public static float yetiSign(float _number)
    {
        // Returns 0 for 0 and for NaN, since neither comparison holds.
        if (_number > 0)
        {
            return 1f;
        }
        else if (_number < 0)
        {
            return -1f;
        }

        return 0;
    }

    public static Rect yetiRect(string _posX, string _posY, float _x, float _y, float _w, float _h)
    {
        Rect r;

        r = new Rect(_x, _y, _w, _h);

        // Unknown anchor names act like "left" and "top", where the offset is the absolute
        // position. "center" adds half the spare space: a 200-wide rect on a 1920 screen gets 860.
        if (_posX == "left")
        {
        }
        else if (_posX == "center")
        {
            r.x += (Screen.width - r.width) / 2f;
        }
        else if (_posX == "right")
        {
            r.x += Screen.width - r.width;
        }

        if (_posY == "top")
        {
        }
        else if (_posY == "center")
        {
            r.y += (Screen.height - r.height) / 2f;
        }
        else if (_posY == "bottom")
        {
            r.y += Screen.height - r.height;
        }

        return r;
    }

    public static Rect yetiRectCm(string _posX, string _posY, float _x, float _y, float _w, float _h)
    {
        Rect r;

        // Centimetres become pixels: at 169 DPI, 1 cm is about 66.5 pixels, so 2 cm gives 133.
        _x = _x * (currentDPI / 2.54f);
        _y = _y * (currentDPI / 2.54f);
        _w = _w * (currentDPI / 2.54f);
        _h = _h * (currentDPI / 2.54f);

        r = new Rect(_x, _y, _w, _h);

        if (_posX == "left")
        {
        }
        else if (_posX == "center")
        {
            r.x += (Screen.width - r.width) / 2f;
        }
        else if (_posX == "right")
        {
            r.x += Screen.width - r.width;
        }

        if (_posY == "top")
        {
        }
        else if (_posY == "center")
        {
            r.y += (Screen.height - r.height) / 2f;
        }
        else if (_posY == "bottom")
        {
            r.y += Screen.height - r.height;
        }

        return r;
    }

    // Based on Screen Width
    public static Rect yetiRectPrecent(Texture2D _texture, float _percentage, string _posX, string _posY, float _perX, float _perY)
    {
        float newWidth;

        // Both offsets scale by Screen.width, so vertical offsets are fractions of screen width
        // too.
        float perX = Screen.width * _perX;
        float perY = Screen.width * _perY;

        newWidth = Screen.width * _percentage;

        // Height keeps the texture's aspect: on 1920×1080, a 200×100 texture at 0.15 becomes
        // 288×144 and, centred with no offset, lands at (816, 468).
        float newHeight = (_texture.height * newWidth / _texture.width);

        Rect r;

        r = new Rect(perX, perY, newWidth, newHeight);

        if (_posX == "left")
        {
        }
        else if (_posX == "center")
        {
            r.x += (Screen.width - r.width) / 2f;
        }
        else if (_posX == "right")
        {
            r.x += Screen.width - r.width;
        }

        if (_posY == "top")
        {
        }
        else if (_posY == "center")
        {
            r.y += (Screen.height - r.height) / 2f;
        }
        else if (_posY == "bottom")
        {
            r.y += Screen.height - r.height;
        }

        return r;
    }

    // Based on Screen Height x Ratio
    public static Rect yetiRectScreenRatio(float _percentage, string _posX, string _posY, float _perX, float _perY, float _ratio)
    {
        float newWidth;

        // Here X scales by width and Y by height, and the height is the width times _ratio, with
        // no texture involved.
        float perX = Screen.width * _perX;
        float perY = Screen.height * _perY;

        newWidth = Screen.width * _percentage;

        float newHeight = newWidth * _ratio;

        Rect r;

        r = new Rect(perX, perY, newWidth, newHeight);

        if (_posX == "left")
        {
        }
        else if (_posX == "center")
        {
            r.x += (Screen.width - r.width) / 2f;
        }
        else if (_posX == "right")
        {
            r.x += Screen.width - r.width;
        }

        if (_posY == "top")
        {
        }
        else if (_posY == "center")
        {
            r.y += (Screen.height - r.height) / 2f;
        }
        else if (_posY == "bottom")
        {
            r.y += Screen.height - r.height;
        }

        return r;
    }

    /// <summary>
    /// Runs _coroutine to its end, then destroys _object. A coroutine stops with the object that
    /// runs it, so a dialog or fade that hands one on is destroyed only here.
    /// </summary>
    public static IEnumerator runThenDestroy(IEnumerator _coroutine, GameObject _object)
    {
        // A null coroutine goes straight to the destroy; yielding Current passes each wait object
        // on to Unity, so waits inside _coroutine still apply.
        while (_coroutine != null && _coroutine.MoveNext())
        {
            yield return _coroutine.Current;
        }
        Object.Destroy(_object);
    }
}
