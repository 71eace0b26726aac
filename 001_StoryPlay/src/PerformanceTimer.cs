/*
 * Records named wall-clock intervals in one shared instance and logs their lengths, doing nothing
 * outside debug builds. StartTime creates or resets an entry by name, EndTime stamps its end and
 * by default logs and returns the elapsed seconds, and Dump logs every stored entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class PerformanceTimer
{
  #region class TimeData

  class TimeData
  {
    private float startTime;
    private float endTime;
    
    public float StartTime
    {
      set
      {
        startTime = value;
      }
      get
      {
        return startTime;
      }
    }
    
    public float EndTime
    {
      set
      {
        endTime = value;
      }
      get
      {
        return endTime;
      }
    }
    
    public float Dump()
    {
      return EndTime - StartTime;
    }
  }
  #endregion

  private Dictionary<string, TimeData> list = new Dictionary<string, TimeData>();
  private PerformanceTimer(){}
  private static PerformanceTimer instance = new PerformanceTimer ();
  
  public static PerformanceTimer GetInstance()
  {
    return instance;
  }
  
  public static PerformanceTimer I
  {
    get { return instance; }
  }

  public void StartTime(string key)
  {
    if (!IsValid())
    {
      return;
    }
    
    TimeData timeData;
    if (list.TryGetValue(key, out timeData))
    {
      // Clearing EndTime means a Dump before the next EndTime shows a negative span, e.g. a start
      // of 12.5 logs -12.5.
      timeData.EndTime = 0;
      timeData.StartTime = Time.realtimeSinceStartup;
    }
    else
    {
      timeData = new TimeData();
      timeData.EndTime = 0;
      timeData.StartTime = Time.realtimeSinceStartup;
      list.Add(key, timeData);
    }
  }

  public string EndTime(string key, bool dump = true)
  {
    if (!IsValid())
    {
      return string.Empty;
    }
    
    TimeData timeData;
    if (list.TryGetValue(key, out timeData))
    {
      // realtimeSinceStartup ignores time scaling, so paused or slowed game time does not change
      // the span.
      timeData.EndTime = Time.realtimeSinceStartup;
      if (dump)
      {
        return DumpTime(key);
      }
    }
    
    // Unknown keys, and dump set to false, both yield an empty string.
    return string.Empty;
  }


  private string DumpTime(string key)
  {
    if (!IsValid())
    {
      return string.Empty;
    }

    string message =  string.Empty;
    TimeData td;
    if (list.TryGetValue(key, out td))
    {
      message = string.Format("PerformanceTime Key: {0} Time: {1} sec", key, td.Dump());
      Debug.Log(message);
    }
    return message;
  }

  public void Dump()
  {
    if (!IsValid())
    {
      return;
    }
    
    foreach(string k in list.Keys)
    {
      TimeData td;
      td = list[k];
      Debug.Log(string.Format("PerformanceTime Key: {0} Time: {1} sec", k, td.Dump()));
    }
  }

  private bool IsValid()
  {
    return Debug.isDebugBuild;
  }
}
