using System;
using UnityEngine;

[Serializable]
public class hxConverter : MonoBehaviour
{
	/// <summary>
	/// Takes a digit value from 0 to 15, e.g. 11 gives "B". Other values throw
	/// IndexOutOfRangeException.
	/// </summary>
	public virtual string GetHex(int @decimal)
	{
		string text = "0123456789ABCDEF";
		return string.Empty + string.Empty + checked(text[@decimal]);
	}

	/// <summary>
	/// Only uppercase digits are read. Lowercase letters and any other character give 0, e.g. 'a'
	/// gives 0.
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
	/// Needs six hex digits with no leading '#'. "FF8000" gives r 1, g 128/255 and b 0. Alpha is
	/// always 1, and shorter strings throw.
	/// </summary>
	public virtual Color HexToRGB(string color)
	{
		float num = ((float)this.HexToInt(color[1]) + (float)this.HexToInt(color[0]) * 16f) / 255f;
		float num2 = ((float)this.HexToInt(color[3]) + (float)this.HexToInt(color[2]) * 16f) / 255f;
		float num3 = ((float)this.HexToInt(color[5]) + (float)this.HexToInt(color[4]) * 16f) / 255f;
		return new Color
		{
			r = num,
			g = num2,
			b = num3,
			a = 1f
		};
	}

	public virtual void Main()
	{
	}

	/// <summary>
	/// Each channel is rounded to a whole value, then split into high and low digits, e.g. r 0.5
	/// gives 128, which is "80". Alpha is dropped, and a channel above 1 goes past 255 and throws
	/// in GetHex.
	/// </summary>
	public virtual string RGBToHex(Color color)
	{
		float num = Mathf.Round(color.r * 255f);
		checked
		{
			string text = this.GetHex((int)Mathf.Floor(num / 16f));
			string text2 = this.GetHex((int)Mathf.Round(num % 16f));
			float num2 = Mathf.Round(color.g * 255f);
			checked
			{
				string text3 = this.GetHex((int)Mathf.Floor(num2 / 16f));
				string text4 = this.GetHex((int)Mathf.Round(num2 % 16f));
				float num3 = Mathf.Round(color.b * 255f);
				checked
				{
					string text5 = this.GetHex((int)Mathf.Floor(num3 / 16f));
					string text6 = this.GetHex((int)Mathf.Round(num3 % 16f));
					return text + text2 + text3 + text4 + text5 + text6;
				}
			}
		}
	}
}
