/*
 * Converts between Unity colors and six-digit uppercase hex strings in RRGGBB order, one digit at
 * a time. RGBToHex splits each channel into a high and a low digit through GetHex, and HexToRGB
 * rebuilds each channel from a digit pair through HexToInt. Alpha is not encoded and always comes
 * back as 1.
 */
using System;
using UnityEngine;

[Serializable]
public class hxConverter : MonoBehaviour
{
	/// <summary>
	/// Indexes the digit string directly, so only 0 to 15 are valid; for example, 11 gives "B".
	/// </summary>
	public virtual string GetHex(int @decimal)
	{
		string digits = "0123456789ABCDEF";
		return string.Empty + digits[@decimal];
	}

	/// <summary>
	/// Only '0'-'9' and uppercase 'A'-'F' are recognised; any other character, lowercase letters
	/// included, yields 0.
	/// </summary>
	public virtual int HexToInt(char hexChar)
	{
		string text = string.Empty + hexChar;
		int result;
		if (text == "0")
		{
			result = 0;
		}
		else if (text == "1")
		{
			result = 1;
		}
		else if (text == "2")
		{
			result = 2;
		}
		else if (text == "3")
		{
			result = 3;
		}
		else if (text == "4")
		{
			result = 4;
		}
		else if (text == "5")
		{
			result = 5;
		}
		else if (text == "6")
		{
			result = 6;
		}
		else if (text == "7")
		{
			result = 7;
		}
		else if (text == "8")
		{
			result = 8;
		}
		else if (text == "9")
		{
			result = 9;
		}
		else if (text == "A")
		{
			result = 10;
		}
		else if (text == "B")
		{
			result = 11;
		}
		else if (text == "C")
		{
			result = 12;
		}
		else if (text == "D")
		{
			result = 13;
		}
		else if (text == "E")
		{
			result = 14;
		}
		else if (text == "F")
		{
			result = 15;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Reads the first six characters as RRGGBB with no leading '#'; for example, "FF8000" gives r
	/// = (15 + 15*16)/255 = 1, g = 128/255 ≈ 0.502 and b = 0.
	/// </summary>
	public virtual Color HexToRGB(string color)
	{
		float r = (this.HexToInt(color[1]) + this.HexToInt(color[0]) * 16f) / 255f;
		float g = (this.HexToInt(color[3]) + this.HexToInt(color[2]) * 16f) / 255f;
		float b = (this.HexToInt(color[5]) + this.HexToInt(color[4]) * 16f) / 255f;
		return new Color
		{
			r = r,
			g = g,
			b = b,
			a = 1f
		};
	}

	public virtual void Main()
	{
	}

	/// <summary>
	/// Each channel is scaled to 0-255 and rounded, then split into floor(value/16) and value%16;
	/// for example, r = 0.2 gives 51, which is digits 3 and 3, so "33".
	/// </summary>
	public virtual string RGBToHex(Color color)
	{
		float r = Mathf.Round(color.r * 255f);
		string rHigh = this.GetHex((int)Mathf.Floor(r / 16f));
		string rLow = this.GetHex((int)Mathf.Round(r % 16f));
		float g = Mathf.Round(color.g * 255f);
		string gHigh = this.GetHex((int)Mathf.Floor(g / 16f));
		string gLow = this.GetHex((int)Mathf.Round(g % 16f));
		float b = Mathf.Round(color.b * 255f);
		string bHigh = this.GetHex((int)Mathf.Floor(b / 16f));
		string bLow = this.GetHex((int)Mathf.Round(b % 16f));
		return rHigh + rLow + gHigh + gLow + bHigh + bLow;
	}
}
