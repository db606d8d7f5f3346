using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace DORVIREN.MINDASuite.Core.Utilities
{
	public static class EnumUtil
	{
		/// <summary>
		/// Every member of the enum, in declaration order.
		/// </summary>
		public static List<T> ToList<T>() where T : struct, Enum
		{
			return Enum.GetValues(typeof(T)).Cast<T>().ToList();
		}

		/// <summary>
		/// The member's [Description] text, else its name.
		/// </summary>
		public static string Description(this Enum value)
		{
			DescriptionAttribute attribute = value.GetType().GetField(value.ToString()).GetCustomAttribute<DescriptionAttribute>();
			return attribute != null ? attribute.Description : value.ToString();
		}
	}
}
