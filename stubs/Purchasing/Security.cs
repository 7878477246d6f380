// Stand-in for the Unity IAP receipt-validation exceptions (UnityEngine.Purchasing.Security).
using System;

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException()
		{
		}

		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public class InvalidReceiptDataException : IAPSecurityException
	{
		public InvalidReceiptDataException()
		{
		}

		public InvalidReceiptDataException(string message) : base(message)
		{
		}
	}
}
