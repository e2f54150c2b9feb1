using System;

namespace Brabetra.ES
{
	// A text value as an XPath string literal, for the files that build their queries from names
	internal static class XPathUtil
	{
		internal static string XPathLiteral(string value)
		{
			// Null is treated as an empty string.
			if (value == null)
				value = "";
			if (value.IndexOf('\'') < 0)
				return "'" + value + "'";
			if (value.IndexOf('"') < 0)
				return "\"" + value + "\"";
			// Text containing both quote kinds is split into concat: a'b"c becomes
			// concat('a',"'",'b"c').
			return "concat('" + value.Replace("'", "',\"'\",'") + "')";
		}
	}
}
