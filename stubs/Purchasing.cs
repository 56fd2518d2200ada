// Stand-in for the billing service (UnityEngine.Purchasing): there is no store account here, so every
// Buy answers "not paid". Only a test's own SetPaidForTest marks a product paid (in memory only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
  public static class Billing
  {
    private static readonly HashSet<string> paid = new HashSet<string>();

    public static bool IsPaid(string id)
    {
      return paid.Contains(id);
    }

    public static void Buy(string id, Action<string, bool> done)
    {
      Debug.Log("Billing: " + id + " not paid");
      done(id, false);
    }

    public static void SetPaidForTest(string id, bool isPaid)
    {
      if (isPaid) paid.Add(id); else paid.Remove(id);
    }
  }
}
