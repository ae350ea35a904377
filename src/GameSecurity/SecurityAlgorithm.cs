/*
 * Choices of encoding or cipher: Base64, DES, AES and Mixed, numbered 0 to 3.
 */
#region using

using System;

using StringBytes = System.Text.ASCIIEncoding;
using StringString = System.Text.UTF8Encoding;

using VarObject = System.Object;

#endregion

namespace GameSecurity
{
	public enum SecurityAlgorithm
	{
		Base64,
		DES,
		AES,
		Mixed
	}
}
