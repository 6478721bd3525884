/*
 * Checks that ValueParser.ParseBool reads digit and bool-name strings, and that ParseInt turns its
 * result into 1 or 0.
 */
using UnityPurchaseLib.Util;
using Xunit;

public class ValueParserTests
{
	[Theory]
	[InlineData("1", true)]
	[InlineData("0", false)]
	[InlineData("True", true)]
	[InlineData("False", false)]
	[InlineData("yes", false)]
	public void ParseBoolReadsDigitsAndBoolNames(string text, bool expected)
	{
		Assert.Equal(expected, ValueParser.ParseBool(text));
		Assert.Equal(expected ? 1 : 0, ValueParser.ParseInt(ValueParser.ParseBool(text)));
	}
}
