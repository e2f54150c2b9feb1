/*
 * Fixed names for the kinds of value a property can hold. The slot classes compare a slot's Type
 * attribute against these same strings, such as "Nominal-Multi".
 */
using System;

namespace Brabetra.ES
{
	public class PropertyType
	{
		public static string StringValue { get{return "String";}}
		public static string BooleanValue { get{return "Boolean";}}
		public static string NominalValue { get{return "Nominal";}}
		public static string NominalMultiValue { get{return "Nominal-Multi";}}
		public static string IntegerValue { get{return "Integer";}}
		public static string DateValue { get{return "Date";}}
		public static string MultimediaValue { get{return "Multimedia";}}

		/// <summary>
		/// Each call returns a new array in declaration order, so a caller can change it without
		/// affecting other callers.
		/// </summary>
		public static string[] GetProperties()
		{
			return new string[]{PropertyType.StringValue, PropertyType.BooleanValue, PropertyType.NominalValue,
								   PropertyType.NominalMultiValue, PropertyType.IntegerValue, PropertyType.DateValue,
								   PropertyType.MultimediaValue};
		}
	}
}
