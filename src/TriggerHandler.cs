using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

/// <summary>
/// Calls a named public method on every MonoBehaviour of an object by reflection, with per-object
/// caching.
/// </summary>
public static class TriggerHandler
{
	static void ReportCacheSize()
	{
		if (!report_cacheSize)
			return;
		else
		{
			Debug.Log("Trigger cache count: " + cacheData.Count);
		}
	}

	static void ReportNoTriggerMethods(GameObject go, string methodName)
	{
		if (!report_noMethods)
			return;
		Debug.LogWarning("No applicable methods to call of name: " + methodName + " on game object " + go.name);

	}

    static bool report_cacheSize = false;
    static bool report_noMethods = true;


    /// <summary>
    /// methods[i] is invoked on hosts[i]. Both lists must stay the same length and order.
    /// </summary>
    class TriggerData
    {
        public List<MethodInfo> methods = new List<MethodInfo>();
        public List<MonoBehaviour> hosts = new List<MonoBehaviour>();
        public void Call()
        {
            for (int i = 0; i < methods.Count; i++)
            {
                if (methods[i] != null)
                {
                    // Invoked with no arguments, so target methods must take no parameters.
                    methods[i].Invoke(hosts[i], null);
                }
            }
        }
    }
    /// <summary>
    /// Keyed by object instance id, then by method name. Entries persist until ClearCache.
    /// </summary>
    static Dictionary<int, Dictionary<string, TriggerData>> cacheData = new Dictionary<int, Dictionary<string, TriggerData>>();
    public static void ClearCache()
    {
        cacheData.Clear();
    }
    /// <summary>
    /// Finds all monobehaviours on the object and tries to find methods with the name you assigned, 
    /// then invokes any found instance. Can be slow, however the method remembers the name of the previous
    /// trigger methods launched by the object, so it doesn't have to search for it afterwards.
    /// </summary>
    /// <param name="go">The gameobject that has the monos</param>
    /// <param name="trigNam">Name of the trigger function(default is OnTrigger)</param>
    /// <param name="reportNoMethods">Outputs a warning if no matching methods are found.</param>
    /// <param name="cache">Can be dangerous, however it will remember the last gameobject-methodname pair things to launch.</param>
    public static void FireTrigger(this GameObject go, string trigNam = "OnTrigger", bool reportNoMethods = true, bool cache = true)
    {
        int id = go.GetInstanceID();
        int contains = 0;
        // contains is 1 when the object has an entry but not this name, and 2 when the object has
        // no entry. It stays 0 when caching is off.
        if (cache)
        {
            if (cacheData.ContainsKey(id))
            {
                if (cacheData[id].ContainsKey(trigNam))
                {
                    // A cache hit reuses the components found on the first call. Components added
                    // later are not seen.
                    cacheData[id][trigNam].Call();
                    TriggerHandler.ReportCacheSize();
                    return;
                }
                else
                {
                    contains = 1;
                }
            }
            else
            {
                contains = 2;
            }
        }
        MonoBehaviour[] mos = go.GetComponents<MonoBehaviour>();
        TriggerData found = new TriggerData();
        for (int i = 0; i < mos.Length; i++)
        {
            Type type = mos[i].GetType();
            // Default GetMethod finds public methods only. An overloaded name makes it throw.
            MethodInfo m = type.GetMethod(trigNam);
            if (m != null)
            {
                found.methods.Add(m);
                found.hosts.Add(mos[i]);
            }
        }
        if (reportNoMethods && found.methods.Count == 0)
        {
            TriggerHandler.ReportNoTriggerMethods(go, trigNam);
        }
        
        // Empty results are cached too, so the missing-method warning shows only on the first
        // call.
        if (contains > 0)
        {
            if(contains==2)
            {
                cacheData.Add(id, new Dictionary<string, TriggerData>());
            }
            cacheData[id].Add(trigNam, found);
        }
        found.Call();
        TriggerHandler.ReportCacheSize();
    }
}
