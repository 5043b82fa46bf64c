/*
 * Stand-in for the payment SDK (real-money purchases), which cannot be had: every payment answers
 * unpaid (1). Only the Tests assembly may switch Result to 0 (paid) to check what callers grant.
 */
using System;

namespace Billing
{
	public static class PaymentStub
	{
		internal static int Result = 1;

		public static void Pay(int productId, Action<int> done)
		{
			done(Result);
		}
	}
}
