/*
 * Plain holder of number-format settings with neutral defaults; it formats nothing itself.
 */
using System;

public class msTextFormat
{
    public msTextFormat()
	{
	}
    public Byte digits = 0;
    public Byte decimals = 0;
    public Double divisor = 1;
    public String suffix = String.Empty;

}
