using System;
using System.Globalization;
using UnityEngine;

// Colour and number helpers of the framework.
public static class syvelinMathUtility
{
	// "RRGGBB" or "RRGGBBAA", with or without '#'
	public static Color ColorFromHex(string hex)
	{
		if (string.IsNullOrEmpty(hex))
			return Color.white;
		hex = hex.TrimStart('#');
		uint value;
		if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
			return Color.white;
		if (hex.Length <= 6)
			value = (value << 8) | 0xFF;
		return new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
	}

	public static string ColorToHex(Color color)
	{
		return ColorUint32FromColor(color).ToString("X8");
	}

	// 0xRRGGBBAA
	public static Color ColorFromUint32(uint value)
	{
		return new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
	}

	public static uint ColorUint32FromColor(Color color)
	{
		return (Byte(color.r) << 24) | (Byte(color.g) << 16) | (Byte(color.b) << 8) | Byte(color.a);
	}

	static uint Byte(float v)
	{
		return (uint)Mathf.Clamp(Mathf.RoundToInt(v * 255f), 0, 255);
	}

	// value rounded to the nearest multiple of step, then to digits decimals
	public static double RoundWithStep(double value, double step, int digits)
	{
		if (step > 0)
			value = Math.Round(value / step) * step;
		return Math.Round(value, digits);
	}

	// value's place between min (0) and max (1)
	public static float NormalizedValueInRange(float value, float min, float max)
	{
		if (max == min)
			return 0f;
		return Mathf.Clamp01((value - min) / (max - min));
	}
}
