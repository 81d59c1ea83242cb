/*
 * An Exception subtype with only a parameterless constructor, adding no data.
 */
using System;

namespace BraneVel.CustomExceptions
{
	public class LoginFaultException : Exception
	{
		public LoginFaultException()
		{
		}
	}
}
