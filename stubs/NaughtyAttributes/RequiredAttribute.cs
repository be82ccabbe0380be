// Stand-in for NaughtyAttributes (NaughtyAttributes.Required): the field attribute holds its message; the rest of NaughtyAttributes used by src is in src.
using System;

namespace NaughtyAttributes
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public class RequiredAttribute : Attribute
	{
		public string Message { get; private set; }

		public RequiredAttribute(string message = null)
		{
			Message = message;
		}
	}
}
