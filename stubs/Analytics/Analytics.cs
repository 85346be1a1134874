// Analytics plugin stand-in: a plain replacement for the plugin that MyAnalytics calls. It keeps
// each hit it is given in `hits`, where the host can read it, and sends nothing anywhere.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public readonly List<object> hits = new List<object>();
    public void LogEvent(EventHitBuilder builder) { hits.Add(builder); }
    public void LogTransaction(TransactionHitBuilder builder) { hits.Add(builder); }
}

public class EventHitBuilder
{
    public string category, action;
    public readonly Dictionary<int, string> dimensions = new Dictionary<int, string>(), metrics = new Dictionary<int, string>();
    public EventHitBuilder SetEventCategory(string value) { category = value; return this; }
    public EventHitBuilder SetEventAction(string value) { action = value; return this; }
    public EventHitBuilder SetCustomDimension(int index, string value) { dimensions[index] = value; return this; }
    public EventHitBuilder SetCustomMetric(int index, string value) { metrics[index] = value; return this; }
}

public class TransactionHitBuilder
{
    public string transactionID, affiliation;
    public double revenue;
    public TransactionHitBuilder SetTransactionID(string value) { transactionID = value; return this; }
    public TransactionHitBuilder SetAffiliation(string value) { affiliation = value; return this; }
    public TransactionHitBuilder SetRevenue(double value) { revenue = value; return this; }
}
